using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace DorveRen.WSFedEx {
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class TrackDetail {
        
        private Notification notificationField;
        
        private string trackingNumberField;
        
        private StringBarcode barcodeField;
        
        private string trackingNumberUniqueIdentifierField;
        
        private TrackStatusDetail statusDetailField;
        
        private CustomerExceptionRequestDetail[] customerExceptionRequestsField;
        
        private TrackReconciliation reconciliationField;
        
        private string serviceCommitMessageField;
        
        private string destinationServiceAreaField;
        
        private string destinationServiceAreaDescriptionField;
        
        private CarrierCodeType carrierCodeField;
        
        private bool carrierCodeFieldSpecified;
        
        private OperatingCompanyType operatingCompanyField;
        
        private bool operatingCompanyFieldSpecified;
        
        private string operatingCompanyOrCarrierDescriptionField;
        
        private string cartageAgentCompanyNameField;
        
        private ContactAndAddress productionLocationContactAndAddressField;
        
        private TrackOtherIdentifierDetail[] otherIdentifiersField;
        
        private string formIdField;
        
        private TrackServiceDescriptionDetail serviceField;
        
        private Weight packageWeightField;
        
        private Dimensions packageDimensionsField;
        
        private Weight packageDimensionalWeightField;
        
        private Weight shipmentWeightField;
        
        private string packagingField;
        
        private PackagingType packagingTypeField;
        
        private bool packagingTypeFieldSpecified;
        
        private string packageSequenceNumberField;
        
        private string packageCountField;
        
        private TrackChargeDetail[] chargesField;
        
        private string nickNameField;
        
        private string notesField;
        
        private TrackDetailAttributeType[] attributesField;
        
        private ContentRecord[] shipmentContentsField;
        
        private string[] packageContentsField;
        
        private string clearanceLocationCodeField;
        
        private Commodity[] commoditiesField;
        
        private TrackReturnDetail returnDetailField;
        
        private CustomsOptionDetail[] customsOptionDetailsField;
        
        private TrackAdvanceNotificationDetail advanceNotificationDetailField;
        
        private TrackSpecialHandling[] specialHandlingsField;
        
        private Contact shipperField;
        
        private TrackPossessionStatusType possessionStatusField;
        
        private bool possessionStatusFieldSpecified;
        
        private Address shipperAddressField;
        
        private Address originLocationAddressField;
        
        private string originStationIdField;
        
        private System.DateTime estimatedPickupTimestampField;
        
        private bool estimatedPickupTimestampFieldSpecified;
        
        private System.DateTime shipTimestampField;
        
        private bool shipTimestampFieldSpecified;
        
        private Distance totalTransitDistanceField;
        
        private Distance distanceToDestinationField;
        
        private TrackSpecialInstruction[] specialInstructionsField;
        
        private Contact recipientField;
        
        private Address lastUpdatedDestinationAddressField;
        
        private Address destinationAddressField;
        
        private Contact holdAtLocationContactField;
        
        private Address holdAtLocationAddressField;
        
        private string destinationStationIdField;
        
        private Address destinationLocationAddressField;
        
        private FedExLocationType destinationLocationTypeField;
        
        private bool destinationLocationTypeFieldSpecified;
        
        private string destinationLocationTimeZoneOffsetField;
        
        private System.DateTime commitmentTimestampField;
        
        private bool commitmentTimestampFieldSpecified;
        
        private System.DateTime appointmentDeliveryTimestampField;
        
        private bool appointmentDeliveryTimestampFieldSpecified;
        
        private System.DateTime estimatedDeliveryTimestampField;
        
        private bool estimatedDeliveryTimestampFieldSpecified;
        
        private System.DateTime actualDeliveryTimestampField;
        
        private bool actualDeliveryTimestampFieldSpecified;
        
        private Address actualDeliveryAddressField;
        
        private OfficeOrderDeliveryMethodType officeOrderDeliveryMethodField;
        
        private bool officeOrderDeliveryMethodFieldSpecified;
        
        private TrackDeliveryLocationType deliveryLocationTypeField;
        
        private bool deliveryLocationTypeFieldSpecified;
        
        private string deliveryLocationDescriptionField;
        
        private string deliveryAttemptsField;
        
        private string deliverySignatureNameField;
        
        private PieceCountVerificationDetail[] pieceCountVerificationDetailsField;
        
        private string totalUniqueAddressCountInConsolidationField;
        
        private AvailableImageType[] availableImagesField;
        
        private SignatureImageDetail signatureField;
        
        private EMailNotificationEventType[] notificationEventsAvailableField;
        
        private TrackSplitShipmentPart[] splitShipmentPartsField;
        
        private DeliveryOptionEligibilityDetail[] deliveryOptionEligibilityDetailsField;
        
        private TrackEvent[] eventsField;
        
        /// <remarks/>
        public Notification Notification {
            get {
                return this.notificationField;
            }
            set {
                this.notificationField = value;
            }
        }
        
        /// <remarks/>
        public string TrackingNumber {
            get {
                return this.trackingNumberField;
            }
            set {
                this.trackingNumberField = value;
            }
        }
        
        /// <remarks/>
        public StringBarcode Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }
        
        /// <remarks/>
        public string TrackingNumberUniqueIdentifier {
            get {
                return this.trackingNumberUniqueIdentifierField;
            }
            set {
                this.trackingNumberUniqueIdentifierField = value;
            }
        }
        
        /// <remarks/>
        public TrackStatusDetail StatusDetail {
            get {
                return this.statusDetailField;
            }
            set {
                this.statusDetailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CustomerExceptionRequests")]
        public CustomerExceptionRequestDetail[] CustomerExceptionRequests {
            get {
                return this.customerExceptionRequestsField;
            }
            set {
                this.customerExceptionRequestsField = value;
            }
        }
        
        /// <remarks/>
        public TrackReconciliation Reconciliation {
            get {
                return this.reconciliationField;
            }
            set {
                this.reconciliationField = value;
            }
        }
        
        /// <remarks/>
        public string ServiceCommitMessage {
            get {
                return this.serviceCommitMessageField;
            }
            set {
                this.serviceCommitMessageField = value;
            }
        }
        
        /// <remarks/>
        public string DestinationServiceArea {
            get {
                return this.destinationServiceAreaField;
            }
            set {
                this.destinationServiceAreaField = value;
            }
        }
        
        /// <remarks/>
        public string DestinationServiceAreaDescription {
            get {
                return this.destinationServiceAreaDescriptionField;
            }
            set {
                this.destinationServiceAreaDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public CarrierCodeType CarrierCode {
            get {
                return this.carrierCodeField;
            }
            set {
                this.carrierCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CarrierCodeSpecified {
            get {
                return this.carrierCodeFieldSpecified;
            }
            set {
                this.carrierCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public OperatingCompanyType OperatingCompany {
            get {
                return this.operatingCompanyField;
            }
            set {
                this.operatingCompanyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OperatingCompanySpecified {
            get {
                return this.operatingCompanyFieldSpecified;
            }
            set {
                this.operatingCompanyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string OperatingCompanyOrCarrierDescription {
            get {
                return this.operatingCompanyOrCarrierDescriptionField;
            }
            set {
                this.operatingCompanyOrCarrierDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string CartageAgentCompanyName {
            get {
                return this.cartageAgentCompanyNameField;
            }
            set {
                this.cartageAgentCompanyNameField = value;
            }
        }
        
        /// <remarks/>
        public ContactAndAddress ProductionLocationContactAndAddress {
            get {
                return this.productionLocationContactAndAddressField;
            }
            set {
                this.productionLocationContactAndAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OtherIdentifiers")]
        public TrackOtherIdentifierDetail[] OtherIdentifiers {
            get {
                return this.otherIdentifiersField;
            }
            set {
                this.otherIdentifiersField = value;
            }
        }
        
        /// <remarks/>
        public string FormId {
            get {
                return this.formIdField;
            }
            set {
                this.formIdField = value;
            }
        }
        
        /// <remarks/>
        public TrackServiceDescriptionDetail Service {
            get {
                return this.serviceField;
            }
            set {
                this.serviceField = value;
            }
        }
        
        /// <remarks/>
        public Weight PackageWeight {
            get {
                return this.packageWeightField;
            }
            set {
                this.packageWeightField = value;
            }
        }
        
        /// <remarks/>
        public Dimensions PackageDimensions {
            get {
                return this.packageDimensionsField;
            }
            set {
                this.packageDimensionsField = value;
            }
        }
        
        /// <remarks/>
        public Weight PackageDimensionalWeight {
            get {
                return this.packageDimensionalWeightField;
            }
            set {
                this.packageDimensionalWeightField = value;
            }
        }
        
        /// <remarks/>
        public Weight ShipmentWeight {
            get {
                return this.shipmentWeightField;
            }
            set {
                this.shipmentWeightField = value;
            }
        }
        
        /// <remarks/>
        public string Packaging {
            get {
                return this.packagingField;
            }
            set {
                this.packagingField = value;
            }
        }
        
        /// <remarks/>
        public PackagingType PackagingType {
            get {
                return this.packagingTypeField;
            }
            set {
                this.packagingTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PackagingTypeSpecified {
            get {
                return this.packagingTypeFieldSpecified;
            }
            set {
                this.packagingTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PackageSequenceNumber {
            get {
                return this.packageSequenceNumberField;
            }
            set {
                this.packageSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PackageCount {
            get {
                return this.packageCountField;
            }
            set {
                this.packageCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Charges")]
        public TrackChargeDetail[] Charges {
            get {
                return this.chargesField;
            }
            set {
                this.chargesField = value;
            }
        }
        
        /// <remarks/>
        public string NickName {
            get {
                return this.nickNameField;
            }
            set {
                this.nickNameField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Attributes")]
        public TrackDetailAttributeType[] Attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ShipmentContents")]
        public ContentRecord[] ShipmentContents {
            get {
                return this.shipmentContentsField;
            }
            set {
                this.shipmentContentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PackageContents")]
        public string[] PackageContents {
            get {
                return this.packageContentsField;
            }
            set {
                this.packageContentsField = value;
            }
        }
        
        /// <remarks/>
        public string ClearanceLocationCode {
            get {
                return this.clearanceLocationCodeField;
            }
            set {
                this.clearanceLocationCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Commodities")]
        public Commodity[] Commodities {
            get {
                return this.commoditiesField;
            }
            set {
                this.commoditiesField = value;
            }
        }
        
        /// <remarks/>
        public TrackReturnDetail ReturnDetail {
            get {
                return this.returnDetailField;
            }
            set {
                this.returnDetailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CustomsOptionDetails")]
        public CustomsOptionDetail[] CustomsOptionDetails {
            get {
                return this.customsOptionDetailsField;
            }
            set {
                this.customsOptionDetailsField = value;
            }
        }
        
        /// <remarks/>
        public TrackAdvanceNotificationDetail AdvanceNotificationDetail {
            get {
                return this.advanceNotificationDetailField;
            }
            set {
                this.advanceNotificationDetailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SpecialHandlings")]
        public TrackSpecialHandling[] SpecialHandlings {
            get {
                return this.specialHandlingsField;
            }
            set {
                this.specialHandlingsField = value;
            }
        }
        
        /// <remarks/>
        public Contact Shipper {
            get {
                return this.shipperField;
            }
            set {
                this.shipperField = value;
            }
        }
        
        /// <remarks/>
        public TrackPossessionStatusType PossessionStatus {
            get {
                return this.possessionStatusField;
            }
            set {
                this.possessionStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PossessionStatusSpecified {
            get {
                return this.possessionStatusFieldSpecified;
            }
            set {
                this.possessionStatusFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Address ShipperAddress {
            get {
                return this.shipperAddressField;
            }
            set {
                this.shipperAddressField = value;
            }
        }
        
        /// <remarks/>
        public Address OriginLocationAddress {
            get {
                return this.originLocationAddressField;
            }
            set {
                this.originLocationAddressField = value;
            }
        }
        
        /// <remarks/>
        public string OriginStationId {
            get {
                return this.originStationIdField;
            }
            set {
                this.originStationIdField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EstimatedPickupTimestamp {
            get {
                return this.estimatedPickupTimestampField;
            }
            set {
                this.estimatedPickupTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimatedPickupTimestampSpecified {
            get {
                return this.estimatedPickupTimestampFieldSpecified;
            }
            set {
                this.estimatedPickupTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ShipTimestamp {
            get {
                return this.shipTimestampField;
            }
            set {
                this.shipTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShipTimestampSpecified {
            get {
                return this.shipTimestampFieldSpecified;
            }
            set {
                this.shipTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Distance TotalTransitDistance {
            get {
                return this.totalTransitDistanceField;
            }
            set {
                this.totalTransitDistanceField = value;
            }
        }
        
        /// <remarks/>
        public Distance DistanceToDestination {
            get {
                return this.distanceToDestinationField;
            }
            set {
                this.distanceToDestinationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SpecialInstructions")]
        public TrackSpecialInstruction[] SpecialInstructions {
            get {
                return this.specialInstructionsField;
            }
            set {
                this.specialInstructionsField = value;
            }
        }
        
        /// <remarks/>
        public Contact Recipient {
            get {
                return this.recipientField;
            }
            set {
                this.recipientField = value;
            }
        }
        
        /// <remarks/>
        public Address LastUpdatedDestinationAddress {
            get {
                return this.lastUpdatedDestinationAddressField;
            }
            set {
                this.lastUpdatedDestinationAddressField = value;
            }
        }
        
        /// <remarks/>
        public Address DestinationAddress {
            get {
                return this.destinationAddressField;
            }
            set {
                this.destinationAddressField = value;
            }
        }
        
        /// <remarks/>
        public Contact HoldAtLocationContact {
            get {
                return this.holdAtLocationContactField;
            }
            set {
                this.holdAtLocationContactField = value;
            }
        }
        
        /// <remarks/>
        public Address HoldAtLocationAddress {
            get {
                return this.holdAtLocationAddressField;
            }
            set {
                this.holdAtLocationAddressField = value;
            }
        }
        
        /// <remarks/>
        public string DestinationStationId {
            get {
                return this.destinationStationIdField;
            }
            set {
                this.destinationStationIdField = value;
            }
        }
        
        /// <remarks/>
        public Address DestinationLocationAddress {
            get {
                return this.destinationLocationAddressField;
            }
            set {
                this.destinationLocationAddressField = value;
            }
        }
        
        /// <remarks/>
        public FedExLocationType DestinationLocationType {
            get {
                return this.destinationLocationTypeField;
            }
            set {
                this.destinationLocationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DestinationLocationTypeSpecified {
            get {
                return this.destinationLocationTypeFieldSpecified;
            }
            set {
                this.destinationLocationTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DestinationLocationTimeZoneOffset {
            get {
                return this.destinationLocationTimeZoneOffsetField;
            }
            set {
                this.destinationLocationTimeZoneOffsetField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime CommitmentTimestamp {
            get {
                return this.commitmentTimestampField;
            }
            set {
                this.commitmentTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CommitmentTimestampSpecified {
            get {
                return this.commitmentTimestampFieldSpecified;
            }
            set {
                this.commitmentTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AppointmentDeliveryTimestamp {
            get {
                return this.appointmentDeliveryTimestampField;
            }
            set {
                this.appointmentDeliveryTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AppointmentDeliveryTimestampSpecified {
            get {
                return this.appointmentDeliveryTimestampFieldSpecified;
            }
            set {
                this.appointmentDeliveryTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime EstimatedDeliveryTimestamp {
            get {
                return this.estimatedDeliveryTimestampField;
            }
            set {
                this.estimatedDeliveryTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimatedDeliveryTimestampSpecified {
            get {
                return this.estimatedDeliveryTimestampFieldSpecified;
            }
            set {
                this.estimatedDeliveryTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ActualDeliveryTimestamp {
            get {
                return this.actualDeliveryTimestampField;
            }
            set {
                this.actualDeliveryTimestampField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActualDeliveryTimestampSpecified {
            get {
                return this.actualDeliveryTimestampFieldSpecified;
            }
            set {
                this.actualDeliveryTimestampFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public Address ActualDeliveryAddress {
            get {
                return this.actualDeliveryAddressField;
            }
            set {
                this.actualDeliveryAddressField = value;
            }
        }
        
        /// <remarks/>
        public OfficeOrderDeliveryMethodType OfficeOrderDeliveryMethod {
            get {
                return this.officeOrderDeliveryMethodField;
            }
            set {
                this.officeOrderDeliveryMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OfficeOrderDeliveryMethodSpecified {
            get {
                return this.officeOrderDeliveryMethodFieldSpecified;
            }
            set {
                this.officeOrderDeliveryMethodFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TrackDeliveryLocationType DeliveryLocationType {
            get {
                return this.deliveryLocationTypeField;
            }
            set {
                this.deliveryLocationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeliveryLocationTypeSpecified {
            get {
                return this.deliveryLocationTypeFieldSpecified;
            }
            set {
                this.deliveryLocationTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string DeliveryLocationDescription {
            get {
                return this.deliveryLocationDescriptionField;
            }
            set {
                this.deliveryLocationDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string DeliveryAttempts {
            get {
                return this.deliveryAttemptsField;
            }
            set {
                this.deliveryAttemptsField = value;
            }
        }
        
        /// <remarks/>
        public string DeliverySignatureName {
            get {
                return this.deliverySignatureNameField;
            }
            set {
                this.deliverySignatureNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PieceCountVerificationDetails")]
        public PieceCountVerificationDetail[] PieceCountVerificationDetails {
            get {
                return this.pieceCountVerificationDetailsField;
            }
            set {
                this.pieceCountVerificationDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string TotalUniqueAddressCountInConsolidation {
            get {
                return this.totalUniqueAddressCountInConsolidationField;
            }
            set {
                this.totalUniqueAddressCountInConsolidationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AvailableImages")]
        public AvailableImageType[] AvailableImages {
            get {
                return this.availableImagesField;
            }
            set {
                this.availableImagesField = value;
            }
        }
        
        /// <remarks/>
        public SignatureImageDetail Signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("NotificationEventsAvailable")]
        public EMailNotificationEventType[] NotificationEventsAvailable {
            get {
                return this.notificationEventsAvailableField;
            }
            set {
                this.notificationEventsAvailableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SplitShipmentParts")]
        public TrackSplitShipmentPart[] SplitShipmentParts {
            get {
                return this.splitShipmentPartsField;
            }
            set {
                this.splitShipmentPartsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DeliveryOptionEligibilityDetails")]
        public DeliveryOptionEligibilityDetail[] DeliveryOptionEligibilityDetails {
            get {
                return this.deliveryOptionEligibilityDetailsField;
            }
            set {
                this.deliveryOptionEligibilityDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Events")]
        public TrackEvent[] Events {
            get {
                return this.eventsField;
            }
            set {
                this.eventsField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class CompletedTrackDetail {
        
        private NotificationSeverityType highestSeverityField;
        
        private bool highestSeverityFieldSpecified;
        
        private Notification[] notificationsField;
        
        private bool duplicateWaybillField;
        
        private bool duplicateWaybillFieldSpecified;
        
        private bool moreDataField;
        
        private bool moreDataFieldSpecified;
        
        private string pagingTokenField;
        
        private string trackDetailsCountField;
        
        private TrackDetail[] trackDetailsField;
        
        /// <remarks/>
        public NotificationSeverityType HighestSeverity {
            get {
                return this.highestSeverityField;
            }
            set {
                this.highestSeverityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HighestSeveritySpecified {
            get {
                return this.highestSeverityFieldSpecified;
            }
            set {
                this.highestSeverityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Notifications")]
        public Notification[] Notifications {
            get {
                return this.notificationsField;
            }
            set {
                this.notificationsField = value;
            }
        }
        
        /// <remarks/>
        public bool DuplicateWaybill {
            get {
                return this.duplicateWaybillField;
            }
            set {
                this.duplicateWaybillField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DuplicateWaybillSpecified {
            get {
                return this.duplicateWaybillFieldSpecified;
            }
            set {
                this.duplicateWaybillFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool MoreData {
            get {
                return this.moreDataField;
            }
            set {
                this.moreDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MoreDataSpecified {
            get {
                return this.moreDataFieldSpecified;
            }
            set {
                this.moreDataFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string PagingToken {
            get {
                return this.pagingTokenField;
            }
            set {
                this.pagingTokenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string TrackDetailsCount {
            get {
                return this.trackDetailsCountField;
            }
            set {
                this.trackDetailsCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TrackDetails")]
        public TrackDetail[] TrackDetails {
            get {
                return this.trackDetailsField;
            }
            set {
                this.trackDetailsField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class TrackReply {
        
        private NotificationSeverityType highestSeverityField;
        
        private Notification[] notificationsField;
        
        private TransactionDetail transactionDetailField;
        
        private VersionId versionField;
        
        private CompletedTrackDetail[] completedTrackDetailsField;
        
        /// <remarks/>
        public NotificationSeverityType HighestSeverity {
            get {
                return this.highestSeverityField;
            }
            set {
                this.highestSeverityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Notifications")]
        public Notification[] Notifications {
            get {
                return this.notificationsField;
            }
            set {
                this.notificationsField = value;
            }
        }
        
        /// <remarks/>
        public TransactionDetail TransactionDetail {
            get {
                return this.transactionDetailField;
            }
            set {
                this.transactionDetailField = value;
            }
        }
        
        /// <remarks/>
        public VersionId Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CompletedTrackDetails")]
        public CompletedTrackDetail[] CompletedTrackDetails {
            get {
                return this.completedTrackDetailsField;
            }
            set {
                this.completedTrackDetailsField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class TrackSelectionDetail {
        
        private CarrierCodeType carrierCodeField;
        
        private bool carrierCodeFieldSpecified;
        
        private OperatingCompanyType operatingCompanyField;
        
        private bool operatingCompanyFieldSpecified;
        
        private TrackPackageIdentifier packageIdentifierField;
        
        private string trackingNumberUniqueIdentifierField;
        
        private System.DateTime shipDateRangeBeginField;
        
        private bool shipDateRangeBeginFieldSpecified;
        
        private System.DateTime shipDateRangeEndField;
        
        private bool shipDateRangeEndFieldSpecified;
        
        private string shipmentAccountNumberField;
        
        private string secureSpodAccountField;
        
        private Address destinationField;
        
        private PagingDetail pagingDetailField;
        
        private string customerSpecifiedTimeOutValueInMillisecondsField;
        
        /// <remarks/>
        public CarrierCodeType CarrierCode {
            get {
                return this.carrierCodeField;
            }
            set {
                this.carrierCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CarrierCodeSpecified {
            get {
                return this.carrierCodeFieldSpecified;
            }
            set {
                this.carrierCodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public OperatingCompanyType OperatingCompany {
            get {
                return this.operatingCompanyField;
            }
            set {
                this.operatingCompanyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OperatingCompanySpecified {
            get {
                return this.operatingCompanyFieldSpecified;
            }
            set {
                this.operatingCompanyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TrackPackageIdentifier PackageIdentifier {
            get {
                return this.packageIdentifierField;
            }
            set {
                this.packageIdentifierField = value;
            }
        }
        
        /// <remarks/>
        public string TrackingNumberUniqueIdentifier {
            get {
                return this.trackingNumberUniqueIdentifierField;
            }
            set {
                this.trackingNumberUniqueIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ShipDateRangeBegin {
            get {
                return this.shipDateRangeBeginField;
            }
            set {
                this.shipDateRangeBeginField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShipDateRangeBeginSpecified {
            get {
                return this.shipDateRangeBeginFieldSpecified;
            }
            set {
                this.shipDateRangeBeginFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ShipDateRangeEnd {
            get {
                return this.shipDateRangeEndField;
            }
            set {
                this.shipDateRangeEndField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShipDateRangeEndSpecified {
            get {
                return this.shipDateRangeEndFieldSpecified;
            }
            set {
                this.shipDateRangeEndFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ShipmentAccountNumber {
            get {
                return this.shipmentAccountNumberField;
            }
            set {
                this.shipmentAccountNumberField = value;
            }
        }
        
        /// <remarks/>
        public string SecureSpodAccount {
            get {
                return this.secureSpodAccountField;
            }
            set {
                this.secureSpodAccountField = value;
            }
        }
        
        /// <remarks/>
        public Address Destination {
            get {
                return this.destinationField;
            }
            set {
                this.destinationField = value;
            }
        }
        
        /// <remarks/>
        public PagingDetail PagingDetail {
            get {
                return this.pagingDetailField;
            }
            set {
                this.pagingDetailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string CustomerSpecifiedTimeOutValueInMilliseconds {
            get {
                return this.customerSpecifiedTimeOutValueInMillisecondsField;
            }
            set {
                this.customerSpecifiedTimeOutValueInMillisecondsField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class PagingDetail {
        
        private string pagingTokenField;
        
        private string numberOfResultsPerPageField;
        
        /// <remarks/>
        public string PagingToken {
            get {
                return this.pagingTokenField;
            }
            set {
                this.pagingTokenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string NumberOfResultsPerPage {
            get {
                return this.numberOfResultsPerPageField;
            }
            set {
                this.numberOfResultsPerPageField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.5476")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://fedex.com/ws/track/v8")]
    public class TrackRequest {
        
        private WebAuthenticationDetail webAuthenticationDetailField;
        
        private ClientDetail clientDetailField;
        
        private TransactionDetail transactionDetailField;
        
        private VersionId versionField;
        
        private TrackSelectionDetail[] selectionDetailsField;
        
        private string transactionTimeOutValueInMillisecondsField;
        
        private TrackRequestProcessingOptionType[] processingOptionsField;
        
        /// <remarks/>
        public WebAuthenticationDetail WebAuthenticationDetail {
            get {
                return this.webAuthenticationDetailField;
            }
            set {
                this.webAuthenticationDetailField = value;
            }
        }
        
        /// <remarks/>
        public ClientDetail ClientDetail {
            get {
                return this.clientDetailField;
            }
            set {
                this.clientDetailField = value;
            }
        }
        
        /// <remarks/>
        public TransactionDetail TransactionDetail {
            get {
                return this.transactionDetailField;
            }
            set {
                this.transactionDetailField = value;
            }
        }
        
        /// <remarks/>
        public VersionId Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SelectionDetails")]
        public TrackSelectionDetail[] SelectionDetails {
            get {
                return this.selectionDetailsField;
            }
            set {
                this.selectionDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string TransactionTimeOutValueInMilliseconds {
            get {
                return this.transactionTimeOutValueInMillisecondsField;
            }
            set {
                this.transactionTimeOutValueInMillisecondsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ProcessingOptions")]
        public TrackRequestProcessingOptionType[] ProcessingOptions {
            get {
                return this.processingOptionsField;
            }
            set {
                this.processingOptionsField = value;
            }
        }
    }
}
