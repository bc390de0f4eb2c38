/*
 * Holds one record as plain properties and sends it to two places: a stored procedure and an XML
 * file on disk. Callers fill the properties, then call Guarda, which sets the base class's
 * Sentencia to sp_B2B_3B3_V12, names 45 of the properties with ParamAdd, and runs it through
 * ExecConResultadoStd. EscribeXML works on its own: it writes the string in XML to a timestamped
 * file under DirectorioSalida and stores that path in RutaSalida. The three smaller calls follow
 * the same Sentencia-then-ParamAdd pattern with one or two properties each. Every method reads the
 * instance's current values, so those must be set before the call.
 */
using System;

/// <summary>
/// All state is held in private fields behind get/set properties with no checks, so any value,
/// including null strings and unset dates, passes straight through to the database calls or the
/// file writer.
/// </summary>
public class clsMELVIFEN_B2B_3B3_V12 : clsMELVIFEN_ClaseBase {
	/// <summary>
	/// Integer keys. Some are sent by Guarda, but ID_B2B_3B3_V12, ID_XML_Saliente,
	/// ID_B2B_PortIdentifierAuthorityCode and ID_B2B_TrackingReferenceType are not named by any
	/// method here.
	/// </summary>
	private int _ID_B2B_3B3_V12;
	private int _ID_PersonaUsuario;
	private int _ID_XML_Saliente;
	private int _ID_Incidencia;
	private int _ID_B2B_ProcessRoleIdentifier;
	private int _ID_B2B_PortIdentifierAuthorityCode;
	private int _ID_B2B_PortType;
	private int _ID_B2B_TrackingReferenceType;
	private int _ID_B2B_ShipmentMode;
	private int _ID_B2B_ShipmentStatus;
	private int _ID_B2B_MeasureType_Volume;
	private int _ID_B2B_MeasureType_Weight;
	private int _ID_B2B_MeasureUOM_Volume;
	private int _ID_B2B_MeasureUOM_Weight;
	/// <summary>
	/// Text fields of the record. Only some reach the database: the receiver (Rec_*) and sender
	/// (Sen_*) groups, DocInf_Identifier, DocInf_Version and LineItem_LineNumber are not passed in
	/// Guarda.
	/// </summary>
	private string _B3B3_DocInf_Creation;
	private string _B3B3_DocInf_Identifier;
	private string _B3B3_DocInf_Version;
	private string _B3B3_Rec_Contact;
	private string _B3B3_Rec_Phone;
	private string _B3B3_Rec_PartnerName;
	private string _B3B3_Rec_DUNS;
	private string _B3B3_Sen_Contact;
	private string _B3B3_Sen_Phone;
	private string _B3B3_Sen_PartnerName;
	private string _B3B3_Sen_DUNS;
	private string _B3B3_ShipInfo_DateTime;
	private string _B3B3_ShipInfo_Identifier;
	private string _B3B3_ShipInfo_Authority;
	private string _B3B3_ShipInfo_Identifier_Location;
	private string _B3B3_ShipInfo_ProcessRoleIdentifier;
	private string _B3B3_Customs_Country;
	private string _B3B3_Customs_CustomsType;
	private string _B3B3_Customs_EntryNumber;
	private string _B3B3_Customs_Identifier;
	private string _B3B3_Customs_PortIdentifierAuthorityCode;
	private string _B3B3_Customs_PortType;
	private string _B3B3_POD_Contact;
	private string _B3B3_ShipInfo_SCAC;
	/// <summary>
	/// The _DT fields are DateTime structs, so if never set they hold DateTime.MinValue rather than
	/// null when Guarda sends them.
	/// </summary>
	private DateTime _B3B3_StatusEvent_DateTime_DT;
	private string _B3B3_StatusEvent_Description;
	private string _B3B3_StatusEvent_ShipmentStatus;
	private string _B3B3_StatusEvent_ShipmentStatusReportingLevel;
	private DateTime _B3B3_RETA_Begin_DT;
	private DateTime _B3B3_RETA_End_DT;
	private DateTime _B3B3_ETA_Begin_DT;
	private DateTime _B3B3_ETA_End_DT;
	private string _B3B3_RETA_TransportEvent;
	/// <summary>
	/// These string ETA fields are separate from the _DT DateTime fields below and are not passed
	/// in Guarda; only the _DT versions are.
	/// </summary>
	private string _B3B3_ETA_Begin;
	private string _B3B3_ETA_End;
	private string _B3B3_ETA_TransportEvent;
	private string _B3B3_ShipVia_RouteLocation;
	private string _B3B3_ShipVia_CityName;
	private string _B3B3_ShipVia_Country;
	private string _B3B3_ShipVia_StateName;
	private string _B3B3_SpecialHandlingInstruction_Text;
	private string _B3B3_TransportInformation_Description;
	private string _B3B3_TransportInformation_Identifier;
	private string _B3B3_TransportInformation_ShipmentMode;
	private string _B3B3_LineItem_LineNumber;
	private string _B3B3_Volume_Unit;
	private string _B3B3_Volume_Value;
	private string _B3B3_Volume_Type;
	private string _B3B3_Weight_Unit;
	private string _B3B3_Weight_Value;
	private string _B3B3_Weight_Type;
	private string _B3B3_TrackingReference_ShipmentTrackingIdentifier;
	private string _B3B3_TrackingReference_TrackingReferenceType;
	/// <summary>
	/// State used only by EscribeXML. DirectorioSalida is a folder template, RutaSalida receives
	/// the full file path, and XML is the exact text written to that file.
	/// </summary>
	private string _DirectorioSalida;
	private string _RutaSalida;
	private string _XML;
	private string _B3B3_Customs_PortInfo_Identifier;
	private string _B3B3_RequestingDocumentReference_ID;
	private DateTime _B3B3_DocInf_Creation_DT;

	/// <summary>
	/// Fields used by Guarda (ID_Estado, ID_Carrier) and by B2B_3b18CAB_ActulizaGuia (the last
	/// two). ID_XML_Tipo is not passed by any method here.
	/// </summary>
	private int _ID_XML_Tipo;
	private int _ID_Estado;
	private int _ID_Carrier;
	private int _ID_B2B_3B18_Cab;
	private string _C3b18_GUIAConfirmada;

	public clsMELVIFEN_B2B_3B3_V12() {
	}

	/// <summary>
	/// Each name given to ParamAdd is a property name of this class with an @ prefix, so renaming a
	/// property means checking these strings too. Returns whatever ExecConResultadoStd reports.
	/// </summary>
	public bool Guarda() {
		// Sentencia is set first, before the parameters are named. The trailing space leaves room
		// for parameters after the procedure name.
		Sentencia = "EXEC sp_B2B_3B3_V12 ";
		ParamAdd("@ID_PersonaUsuario");
		ParamAdd("@ID_Incidencia");
		ParamAdd("@ID_B2B_ProcessRoleIdentifier");
		ParamAdd("@ID_B2B_PortType");
		ParamAdd("@ID_B2B_ShipmentMode");
		ParamAdd("@ID_B2B_ShipmentStatus");
		ParamAdd("@ID_B2B_MeasureType_Volume");
		ParamAdd("@ID_B2B_MeasureType_Weight");
		ParamAdd("@ID_B2B_MeasureUOM_Volume");
		ParamAdd("@ID_B2B_MeasureUOM_Weight");
		ParamAdd("@ID_Carrier");
		// The DateTime parameters in this list send DateTime.MinValue for any date that was never
		// assigned.
		ParamAdd("@B3B3_StatusEvent_DateTime_DT");
		ParamAdd("@B3B3_ShipInfo_ProcessRoleIdentifier");
		ParamAdd("@B3B3_Customs_Country");
		ParamAdd("@B3B3_Customs_CustomsType");
		ParamAdd("@B3B3_Customs_EntryNumber");
		ParamAdd("@B3B3_Customs_Identifier");
		ParamAdd("@B3B3_Customs_PortType");
		ParamAdd("@B3B3_POD_Contact");
		ParamAdd("@B3B3_ShipInfo_SCAC");
		ParamAdd("@B3B3_StatusEvent_Description");
		ParamAdd("@B3B3_StatusEvent_ShipmentStatus");
		// ID_Estado comes in the middle of the B3B3 text fields rather than with the other IDs.
		// The list order is kept as written.
		ParamAdd("@ID_Estado");
		ParamAdd("@B3B3_ShipVia_CityName");
		ParamAdd("@B3B3_ShipVia_Country");
		ParamAdd("@B3B3_ShipVia_StateName");
		ParamAdd("@B3B3_SpecialHandlingInstruction_Text");
		ParamAdd("@B3B3_TransportInformation_Description");
		ParamAdd("@B3B3_TransportInformation_ShipmentMode");
		ParamAdd("@B3B3_Volume_Unit");
		ParamAdd("@B3B3_Volume_Value");
		ParamAdd("@B3B3_Volume_Type");
		ParamAdd("@B3B3_Weight_Unit");
		ParamAdd("@B3B3_Weight_Value");
		ParamAdd("@B3B3_Weight_Type");
		ParamAdd("@B3B3_TrackingReference_ShipmentTrackingIdentifier");
		ParamAdd("@B3B3_Customs_PortInfo_Identifier");
		ParamAdd("@B3B3_ShipInfo_Authority");
		ParamAdd("@B3B3_ShipInfo_Identifier_Location");
		ParamAdd("@B3B3_RequestingDocumentReference_ID");
		// The four ETA/RETA bounds and the creation date are sent as DateTime values, not as the
		// matching string properties.
		ParamAdd("@B3B3_RETA_Begin_DT");
		ParamAdd("@B3B3_RETA_End_DT");
		ParamAdd("@B3B3_ETA_Begin_DT");
		ParamAdd("@B3B3_ETA_End_DT");
		ParamAdd("@B3B3_DocInf_Creation_DT");
		return ExecConResultadoStd();
	}

	/// <summary>
	/// Builds the output folder from today's date, makes sure it exists, then writes XML to a new
	/// file whose name carries a timestamp down to milliseconds.
	/// </summary>
	public void EscribeXML() {
		// Each replacement is literal and case-sensitive and affects every occurrence. Any other
		// part of the path containing "dd", "MM" or "yyyy" changes too. For example, on day 7 of
		// month 3, "out\MM\dd\" becomes "out\03\07\".
		DirectorioSalida = DirectorioSalida.Replace("dd", DateTime.Now.ToString("dd"));
		DirectorioSalida = DirectorioSalida.Replace("MM", DateTime.Now.ToString("MM"));
		// The result is written back into DirectorioSalida, so a second call on the same instance
		// finds no tokens left and reuses the folder from the first call.
		DirectorioSalida = DirectorioSalida.Replace("yyyy", DateTime.Now.ToString("yyyy"));

		// CreateDirectory also creates any missing parent folders, so a nested date path such as
		// year\month\day is built in one step.
		if(!System.IO.Directory.Exists(DirectorioSalida)) {
			System.IO.Directory.CreateDirectory(DirectorioSalida);
		}
		// GetDirectoryName removes the last path segment. With "C:\out\" it gives "C:\out", so the
		// file lands in that folder. With "C:\out" it gives "C:\", which puts the file one level
		// up. DirectorioSalida is therefore expected to end with a separator. The file name is
		// "MELVIFEN_3B3" followed directly by a timestamp in yyyyMMdd_HHmmssfff form and ".XML".
		RutaSalida = System.IO.Path.GetDirectoryName(DirectorioSalida) + System.IO.Path.DirectorySeparatorChar + "MELVIFEN_3B3" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".XML";
		try {
			// The second argument, true, opens the file in append mode. Two calls in the same
			// millisecond produce the same name, and the second write is added to the end of the
			// first file instead of replacing it.
			using(System.IO.StreamWriter RecT = new System.IO.StreamWriter(RutaSalida, true)) {
				// Writing a null XML string writes nothing, leaving an empty file.
				RecT.Write(XML);
				RecT.Close();
			}
		} catch {
			// Any I/O failure, such as an invalid path or denied access, reaches the caller
			// unchanged after the writer is disposed.
			throw;
		}
	}

	/// <summary>
	/// Sends only ID_B2B_ShipmentStatus to the procedure, so that property must be set first.
	/// Returns the base class's success result.
	/// </summary>
	public bool B2B_ShipmentStatus_ID_XML_Tipo() {
		Sentencia = "EXEC sp_B2B_ShipmentStatus_ID_XML_Tipo ";
		ParamAdd("@ID_B2B_ShipmentStatus");
		return ExecConResultadoStd();
	}

	/// <summary>
	/// Looks up rows by ID_Incidencia alone and returns the DataSet built by GeneraSet. No other
	/// property affects the result.
	/// </summary>
	public System.Data.DataSet ConsultaSeguimiento() {
		Sentencia = "EXEC sp_B2B_3B3_V12_Consulta_Seguimiento ";
		ParamAdd("@ID_Incidencia");
		return GeneraSet();
	}

	/// <summary>
	/// Passes ID_B2B_3B18_Cab and C3b18_GUIAConfirmada. Neither of them is part of the Guarda call,
	/// so this method can run on an instance where only these two are set.
	/// </summary>
	public bool B2B_3b18CAB_ActulizaGuia() {
		Sentencia = "EXEC sp_B2B_3b18CAB_ActulizaGuia ";
		ParamAdd("@ID_B2B_3B18_Cab");
		ParamAdd("@C3b18_GUIAConfirmada");
		return ExecConResultadoStd();
	}

	public int ID_B2B_3B3_V12 {
		get {
			return _ID_B2B_3B3_V12;
		}

		set {
			_ID_B2B_3B3_V12 = value;
		}
	}
	public int ID_PersonaUsuario {
		get {
			return _ID_PersonaUsuario;
		}

		set {
			_ID_PersonaUsuario = value;
		}
	}
	public int ID_XML_Saliente {
		get {
			return _ID_XML_Saliente;
		}

		set {
			_ID_XML_Saliente = value;
		}
	}
	/// <summary>
	/// Used as the key in both Guarda and ConsultaSeguimiento.
	/// </summary>
	public int ID_Incidencia {
		get {
			return _ID_Incidencia;
		}

		set {
			_ID_Incidencia = value;
		}
	}
	public int ID_B2B_ProcessRoleIdentifier {
		get {
			return _ID_B2B_ProcessRoleIdentifier;
		}

		set {
			_ID_B2B_ProcessRoleIdentifier = value;
		}
	}
	public int ID_B2B_PortIdentifierAuthorityCode {
		get {
			return _ID_B2B_PortIdentifierAuthorityCode;
		}

		set {
			_ID_B2B_PortIdentifierAuthorityCode = value;
		}
	}
	public int ID_B2B_PortType {
		get {
			return _ID_B2B_PortType;
		}

		set {
			_ID_B2B_PortType = value;
		}
	}
	public int ID_B2B_TrackingReferenceType {
		get {
			return _ID_B2B_TrackingReferenceType;
		}

		set {
			_ID_B2B_TrackingReferenceType = value;
		}
	}
	public int ID_B2B_ShipmentMode {
		get {
			return _ID_B2B_ShipmentMode;
		}

		set {
			_ID_B2B_ShipmentMode = value;
		}
	}
	/// <summary>
	/// Read by Guarda and by B2B_ShipmentStatus_ID_XML_Tipo. It is the only input to the latter.
	/// </summary>
	public int ID_B2B_ShipmentStatus {
		get {
			return _ID_B2B_ShipmentStatus;
		}

		set {
			_ID_B2B_ShipmentStatus = value;
		}
	}
	public int ID_B2B_MeasureType_Volume {
		get {
			return _ID_B2B_MeasureType_Volume;
		}

		set {
			_ID_B2B_MeasureType_Volume = value;
		}
	}
	public int ID_B2B_MeasureType_Weight {
		get {
			return _ID_B2B_MeasureType_Weight;
		}

		set {
			_ID_B2B_MeasureType_Weight = value;
		}
	}
	public int ID_B2B_MeasureUOM_Volume {
		get {
			return _ID_B2B_MeasureUOM_Volume;
		}

		set {
			_ID_B2B_MeasureUOM_Volume = value;
		}
	}
	public int ID_B2B_MeasureUOM_Weight {
		get {
			return _ID_B2B_MeasureUOM_Weight;
		}

		set {
			_ID_B2B_MeasureUOM_Weight = value;
		}
	}
	public string B3B3_DocInf_Creation {
		get {
			return _B3B3_DocInf_Creation;
		}

		set {
			_B3B3_DocInf_Creation = value;
		}
	}
	public string B3B3_DocInf_Identifier {
		get {
			return _B3B3_DocInf_Identifier;
		}

		set {
			_B3B3_DocInf_Identifier = value;
		}
	}
	public string B3B3_DocInf_Version {
		get {
			return _B3B3_DocInf_Version;
		}

		set {
			_B3B3_DocInf_Version = value;
		}
	}
	public string B3B3_Rec_Contact {
		get {
			return _B3B3_Rec_Contact;
		}

		set {
			_B3B3_Rec_Contact = value;
		}
	}
	public string B3B3_Rec_Phone {
		get {
			return _B3B3_Rec_Phone;
		}

		set {
			_B3B3_Rec_Phone = value;
		}
	}
	public string B3B3_Rec_PartnerName {
		get {
			return _B3B3_Rec_PartnerName;
		}

		set {
			_B3B3_Rec_PartnerName = value;
		}
	}
	public string B3B3_Rec_DUNS {
		get {
			return _B3B3_Rec_DUNS;
		}

		set {
			_B3B3_Rec_DUNS = value;
		}
	}
	public string B3B3_Sen_Contact {
		get {
			return _B3B3_Sen_Contact;
		}

		set {
			_B3B3_Sen_Contact = value;
		}
	}
	public string B3B3_Sen_Phone {
		get {
			return _B3B3_Sen_Phone;
		}

		set {
			_B3B3_Sen_Phone = value;
		}
	}
	public string B3B3_Sen_PartnerName {
		get {
			return _B3B3_Sen_PartnerName;
		}

		set {
			_B3B3_Sen_PartnerName = value;
		}
	}
	public string B3B3_Sen_DUNS {
		get {
			return _B3B3_Sen_DUNS;
		}

		set {
			_B3B3_Sen_DUNS = value;
		}
	}
	public string B3B3_ShipInfo_DateTime {
		get {
			return _B3B3_ShipInfo_DateTime;
		}

		set {
			_B3B3_ShipInfo_DateTime = value;
		}
	}
	public string B3B3_ShipInfo_Identifier {
		get {
			return _B3B3_ShipInfo_Identifier;
		}

		set {
			_B3B3_ShipInfo_Identifier = value;
		}
	}
	public string B3B3_ShipInfo_Authority {
		get {
			return _B3B3_ShipInfo_Authority;
		}

		set {
			_B3B3_ShipInfo_Authority = value;
		}
	}
	public string B3B3_ShipInfo_Identifier_Location {
		get {
			return _B3B3_ShipInfo_Identifier_Location;
		}

		set {
			_B3B3_ShipInfo_Identifier_Location = value;
		}
	}
	public string B3B3_ShipInfo_ProcessRoleIdentifier {
		get {
			return _B3B3_ShipInfo_ProcessRoleIdentifier;
		}

		set {
			_B3B3_ShipInfo_ProcessRoleIdentifier = value;
		}
	}
	public string B3B3_Customs_Country {
		get {
			return _B3B3_Customs_Country;
		}

		set {
			_B3B3_Customs_Country = value;
		}
	}
	public string B3B3_Customs_CustomsType {
		get {
			return _B3B3_Customs_CustomsType;
		}

		set {
			_B3B3_Customs_CustomsType = value;
		}
	}
	public string B3B3_Customs_EntryNumber {
		get {
			return _B3B3_Customs_EntryNumber;
		}

		set {
			_B3B3_Customs_EntryNumber = value;
		}
	}
	public string B3B3_Customs_Identifier {
		get {
			return _B3B3_Customs_Identifier;
		}

		set {
			_B3B3_Customs_Identifier = value;
		}
	}
	public string B3B3_Customs_PortIdentifierAuthorityCode {
		get {
			return _B3B3_Customs_PortIdentifierAuthorityCode;
		}

		set {
			_B3B3_Customs_PortIdentifierAuthorityCode = value;
		}
	}
	public string B3B3_Customs_PortType {
		get {
			return _B3B3_Customs_PortType;
		}

		set {
			_B3B3_Customs_PortType = value;
		}
	}
	public string B3B3_POD_Contact {
		get {
			return _B3B3_POD_Contact;
		}

		set {
			_B3B3_POD_Contact = value;
		}
	}
	public string B3B3_ShipInfo_SCAC {
		get {
			return _B3B3_ShipInfo_SCAC;
		}

		set {
			_B3B3_ShipInfo_SCAC = value;
		}
	}
	/// <summary>
	/// Sent as a DateTime by Guarda. There is no string version of this value.
	/// </summary>
	public DateTime B3B3_StatusEvent_DateTime_DT {
		get {
			return _B3B3_StatusEvent_DateTime_DT;
		}

		set {
			_B3B3_StatusEvent_DateTime_DT = value;
		}
	}
	public string B3B3_StatusEvent_Description {
		get {
			return _B3B3_StatusEvent_Description;
		}

		set {
			_B3B3_StatusEvent_Description = value;
		}
	}
	public string B3B3_StatusEvent_ShipmentStatus {
		get {
			return _B3B3_StatusEvent_ShipmentStatus;
		}

		set {
			_B3B3_StatusEvent_ShipmentStatus = value;
		}
	}
	public string B3B3_StatusEvent_ShipmentStatusReportingLevel {
		get {
			return _B3B3_StatusEvent_ShipmentStatusReportingLevel;
		}

		set {
			_B3B3_StatusEvent_ShipmentStatusReportingLevel = value;
		}
	}
	/// <summary>
	/// RETA and ETA begin/end dates are sent as separate values. Nothing here checks that a begin
	/// date comes before its end date.
	/// </summary>
	public DateTime B3B3_RETA_Begin_DT {
		get {
			return _B3B3_RETA_Begin_DT;
		}

		set {
			_B3B3_RETA_Begin_DT = value;
		}
	}
	public DateTime B3B3_RETA_End_DT {
		get {
			return _B3B3_RETA_End_DT;
		}

		set {
			_B3B3_RETA_End_DT = value;
		}
	}
	public DateTime B3B3_ETA_Begin_DT {
		get {
			return _B3B3_ETA_Begin_DT;
		}

		set {
			_B3B3_ETA_Begin_DT = value;
		}
	}
	public DateTime B3B3_ETA_End_DT {
		get {
			return _B3B3_ETA_End_DT;
		}

		set {
			_B3B3_ETA_End_DT = value;
		}
	}
	public string B3B3_RETA_TransportEvent {
		get {
			return _B3B3_RETA_TransportEvent;
		}

		set {
			_B3B3_RETA_TransportEvent = value;
		}
	}
	public string B3B3_ETA_Begin {
		get {
			return _B3B3_ETA_Begin;
		}

		set {
			_B3B3_ETA_Begin = value;
		}
	}
	public string B3B3_ETA_End {
		get {
			return _B3B3_ETA_End;
		}

		set {
			_B3B3_ETA_End = value;
		}
	}
	public string B3B3_ETA_TransportEvent {
		get {
			return _B3B3_ETA_TransportEvent;
		}

		set {
			_B3B3_ETA_TransportEvent = value;
		}
	}
	public string B3B3_ShipVia_RouteLocation {
		get {
			return _B3B3_ShipVia_RouteLocation;
		}

		set {
			_B3B3_ShipVia_RouteLocation = value;
		}
	}
	public string B3B3_ShipVia_CityName {
		get {
			return _B3B3_ShipVia_CityName;
		}

		set {
			_B3B3_ShipVia_CityName = value;
		}
	}
	public string B3B3_ShipVia_Country {
		get {
			return _B3B3_ShipVia_Country;
		}

		set {
			_B3B3_ShipVia_Country = value;
		}
	}
	public string B3B3_ShipVia_StateName {
		get {
			return _B3B3_ShipVia_StateName;
		}

		set {
			_B3B3_ShipVia_StateName = value;
		}
	}
	public string B3B3_SpecialHandlingInstruction_Text {
		get {
			return _B3B3_SpecialHandlingInstruction_Text;
		}

		set {
			_B3B3_SpecialHandlingInstruction_Text = value;
		}
	}
	public string B3B3_TransportInformation_Description {
		get {
			return _B3B3_TransportInformation_Description;
		}

		set {
			_B3B3_TransportInformation_Description = value;
		}
	}
	public string B3B3_TransportInformation_Identifier {
		get {
			return _B3B3_TransportInformation_Identifier;
		}

		set {
			_B3B3_TransportInformation_Identifier = value;
		}
	}
	public string B3B3_TransportInformation_ShipmentMode {
		get {
			return _B3B3_TransportInformation_ShipmentMode;
		}

		set {
			_B3B3_TransportInformation_ShipmentMode = value;
		}
	}
	public string B3B3_LineItem_LineNumber {
		get {
			return _B3B3_LineItem_LineNumber;
		}

		set {
			_B3B3_LineItem_LineNumber = value;
		}
	}
	public string B3B3_Volume_Unit {
		get {
			return _B3B3_Volume_Unit;
		}

		set {
			_B3B3_Volume_Unit = value;
		}
	}
	public string B3B3_Volume_Value {
		get {
			return _B3B3_Volume_Value;
		}

		set {
			_B3B3_Volume_Value = value;
		}
	}
	public string B3B3_Volume_Type {
		get {
			return _B3B3_Volume_Type;
		}

		set {
			_B3B3_Volume_Type = value;
		}
	}
	public string B3B3_Weight_Unit {
		get {
			return _B3B3_Weight_Unit;
		}

		set {
			_B3B3_Weight_Unit = value;
		}
	}
	public string B3B3_Weight_Value {
		get {
			return _B3B3_Weight_Value;
		}

		set {
			_B3B3_Weight_Value = value;
		}
	}
	public string B3B3_Weight_Type {
		get {
			return _B3B3_Weight_Type;
		}

		set {
			_B3B3_Weight_Type = value;
		}
	}
	public string B3B3_TrackingReference_ShipmentTrackingIdentifier {
		get {
			return _B3B3_TrackingReference_ShipmentTrackingIdentifier;
		}

		set {
			_B3B3_TrackingReference_ShipmentTrackingIdentifier = value;
		}
	}
	public string B3B3_TrackingReference_TrackingReferenceType {
		get {
			return _B3B3_TrackingReference_TrackingReferenceType;
		}

		set {
			_B3B3_TrackingReference_TrackingReferenceType = value;
		}
	}
	/// <summary>
	/// A folder template rather than a fixed path. EscribeXML replaces the dd, MM and yyyy tokens
	/// inside it with the current date and then overwrites this property with the result.
	/// </summary>
	public string DirectorioSalida {
		get {
			return _DirectorioSalida;
		}

		set {
			_DirectorioSalida = value;
		}
	}
	/// <summary>
	/// Set only by EscribeXML, just before the file is written. After a failed write it still holds
	/// the path that was attempted.
	/// </summary>
	public string RutaSalida {
		get {
			return _RutaSalida;
		}

		set {
			_RutaSalida = value;
		}
	}
	/// <summary>
	/// Written to disk as-is by EscribeXML, with no escaping or validation. It is not sent to the
	/// database by Guarda.
	/// </summary>
	public string XML {
		get {
			return _XML;
		}

		set {
			_XML = value;
		}
	}
	public string B3B3_Customs_PortInfo_Identifier {
		get {
			return _B3B3_Customs_PortInfo_Identifier;
		}

		set {
			_B3B3_Customs_PortInfo_Identifier = value;
		}
	}
	public string B3B3_RequestingDocumentReference_ID {
		get {
			return _B3B3_RequestingDocumentReference_ID;
		}

		set {
			_B3B3_RequestingDocumentReference_ID = value;
		}
	}
	public DateTime B3B3_DocInf_Creation_DT {
		get {
			return _B3B3_DocInf_Creation_DT;
		}

		set {
			_B3B3_DocInf_Creation_DT = value;
		}
	}
	 
	public int ID_XML_Tipo {
		get {
			return _ID_XML_Tipo;
		}

		set {
			_ID_XML_Tipo = value;
		}
	}
	public int ID_Estado {
		get {
			return _ID_Estado;
		}

		set {
			_ID_Estado = value;
		}
	}
	public int ID_Carrier {
		get {
			return _ID_Carrier;
		}

		set {
			_ID_Carrier = value;
		}
	}
	/// <summary>
	/// Key passed to sp_B2B_3b18CAB_ActulizaGuia together with C3b18_GUIAConfirmada.
	/// </summary>
	public int ID_B2B_3B18_Cab {
		get {
			return _ID_B2B_3B18_Cab;
		}

		set {
			_ID_B2B_3B18_Cab = value;
		}
	}
	/// <summary>
	/// Sent with ID_B2B_3B18_Cab by B2B_3b18CAB_ActulizaGuia. A null value is passed on as it
	/// stands.
	/// </summary>
	public string C3b18_GUIAConfirmada {
		get {
			return _C3b18_GUIAConfirmada;
		}

		set {
			_C3b18_GUIAConfirmada = value;
		}
	}
}
