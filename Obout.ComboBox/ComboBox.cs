/*
 * Builds a server-side combo box: a text box with a drop-down list of items taken from the
 * declared Items, a data source, or both, plus hidden fields that carry the selected value and
 * index between browser and server. The hierarchy is built once, through CreateChildControls or
 * data binding, by CreateControlHierarchy: it lays out the containers, creates each item while
 * raising ItemCreated and ItemDataBound, and records selected items into the view-state-backed
 * selection properties. RenderClientScript emits a script-side constructor call carrying the
 * settings and the sorted item order. On postback, LoadPostData reads the posted fields back and
 * sets flags that RaisePostDataChangedEvent turns into SelectedIndexChanged and TextChanged.
 * On-demand loading runs RaiseCallbackEvent and then GetCallbackResult, which renders items, an
 * optional footer and the serialized request arguments.
 */
namespace Obout.ComboBox {
	/// <summary>
	/// Validators attached to this control check SelectedText.
	/// </summary>
	[System.Web.UI.ValidationProperty("SelectedText")]
	[System.Web.UI.ParseChildren(DefaultProperty = "Items", ChildrenAsProperties = true)]
	[System.Web.UI.PersistChildren(false)]
	public class ComboBox : System.Web.UI.WebControls.CompositeDataBoundControl, Obout.Interface.Interfaces.IOboutControl, System.Web.UI.IPostBackDataHandler, System.Web.UI.IPostBackEventHandler, System.Web.UI.ICallbackEventHandler, System.Web.UI.INamingContainer {
		private ComboBoxDetailCollection detailsCollection;
		private System.Web.UI.ITemplate _footerTemplate;
		private System.Web.UI.ITemplate _headerTemplate;
		private ComboBoxItemCollection itemsCollection;
		private System.Web.UI.ITemplate _itemTemplate;
		internal Obout.Interface.ScriptManagerHelper scriptManager;
		/// <summary>
		/// Maps an item value to the index of the first item carrying that value.
		/// GetSortedItemsInJSON fills it and does not clear it, so entries stay for the life of the
		/// instance.
		/// </summary>
		protected System.Collections.Generic.Dictionary<string, int> valueIndexedItems;
		private string clientObjectID;
		/// <summary>
		/// Set by RaiseCallbackEvent and read by GetCallbackResult. The callback framework calls
		/// them in that order within one request, so the footer counts and the echoed JSON come
		/// from the same request.
		/// </summary>
		private ComboBoxLoadingItemsEventArgs callbackEventArgument;
		/// <summary>
		/// Set once items have been created outside design time, so EnsureControlHierarchy does not
		/// build a second structure after data binding already built one.
		/// </summary>
		private bool controlHierarchyCreated;
		protected System.Web.UI.WebControls.TextBox textBox;
		private Obout.Interface.OboutDiv mainContainer;
		private Obout.Interface.OboutDiv itemsContainer;
		/// <summary>
		/// List element that CreateComboBoxItem adds every item to; CreateItemsContainerBody must
		/// run before any item is created.
		/// </summary>
		private Obout.Interface.HtmlControls.OboutUl containerBodyContent;
		private System.Web.UI.WebControls.Literal scriptContainerContent;
		private Obout.Interface.OboutDiv topLeft;
		private Obout.Interface.OboutDiv topRight;
		private Obout.Interface.OboutDiv content;
		private System.Web.UI.HtmlControls.HtmlInputHidden selectedValueStorage;
		private System.Web.UI.HtmlControls.HtmlInputHidden selectedIndexStorage;
		private ComboBoxCssSettings cssSettings;
		private ComboBoxClientSideEvents clientSideEvents;
		/// <summary>
		/// This control's own postback flag, set only by LoadPostData; FolderStyle checks it, while
		/// CreateComboBoxItem checks Page.IsPostBack instead.
		/// </summary>
		protected bool IsPostBack;
		protected bool IsDetail;
		/// <summary>
		/// The first entry of Details once CreateDetails has run; its client object ID is passed to
		/// the client constructor.
		/// </summary>
		protected ComboBox detail;
		private ComboBoxFooterTemlateContainer _footerTemplateContainer;
		/// <summary>
		/// Holds values captured when the hierarchy was built, currently only Enabled, so that
		/// Render can tell whether they changed later in the page cycle.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> previousViewState;
		private bool isTrackingPreviousViewState;
		/// <summary>
		/// True after code assigns SelectedIndex. CreateComboBoxItem clears it when the index came
		/// from an item's Selected flag, and LoadPostData keeps the posted index from replacing an
		/// index that was assigned in code.
		/// </summary>
		private bool _isSpecifiedSelectedIndex;
		private bool limitForStandardVersionExceeded;
		/// <summary>
		/// These two flags are computed in LoadPostData and consumed in RaisePostDataChangedEvent.
		/// </summary>
		private bool raiseChangeEvent;
		private bool raiseTextChangedEvent;
		private static System.Collections.Hashtable availableClientIds;
		private System.Collections.Generic.List<System.Web.UI.HtmlControls.HtmlLink> htmlLinksAddedToHead;

		/// <summary>
		/// Prefix for the drop-down container class names; for example "ob_iCbo" + "ICB" gives the
		/// body class "ob_iCboICB".
		/// </summary>
		protected string cssClassPrefix = "ob_iCbo";
		/// <summary>
		/// When false, the client script is empty, callback results hold no items, and Render does
		/// not fill the hidden fields.
		/// </summary>
		private bool displayHtmlMarkup = true;

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the combobox can store texts that are not in the list of items.")]
		public bool AllowCustomText {
			get {
				// Unset view-state entries fall back to the property's default; here that is
				// false.
				object value = ViewState["AllowCustomText"];
				return value != null && (bool)value;
			}
			set { ViewState["AllowCustomText"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the input field is editable by the user.")]
		public bool AllowEdit {
			get {
				object value = ViewState["AllowEdit"];
				return value == null || (bool)value;
			}
			set {
				// A change counts only when a value was stored before and differs from the new
				// one, so the first assignment does not request rebinding. Rebinding rebuilds the
				// text box with the new ReadOnly setting.
				bool changed = false;
				if(ViewState["AllowEdit"] != null && value != bool.Parse(ViewState["AllowEdit"].ToString()))
					changed = true;
				ViewState["AllowEdit"] = value;
				if(changed)
					RequiresDataBinding = true;
			}
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets a value that indicates whether list items are cleared before data binding.")]
		public bool AppendDataBoundItems {
			get {
				// Defaults to true, so declared Items stay in front of data-bound rows unless this
				// is set to false.
				object value = ViewState["AppendDataBoundItems"];
				return value == null || (bool)value;
			}
			set { ViewState["AppendDataBoundItems"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the drop down menu should be collapsed when an item from the list is selected.")]
		public bool AutoClose {
			get {
				object value = ViewState["AutoClose"];
				return value == null || (bool)value;
			}
			set { ViewState["AutoClose"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the page will be posted back to the server when the selected item is changed.")]
		public bool AutoPostBack {
			get {
				object value = ViewState["AutoPostBack"];
				return value != null && (bool)value;
			}
			set { ViewState["AutoPostBack"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether Tab/Enter needs to be pressed in order to persist the text typed into the combobox.")]
		public bool AutoValidate {
			get {
				object value = ViewState["AutoValidate"];
				return value != null && (bool)value;
			}
			set { ViewState["AutoValidate"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Category("Client-Side Events")]
		[System.ComponentModel.Description("Property used to define the Client-Side Events.")]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		public ComboBoxClientSideEvents ClientSideEvents {
			get { return clientSideEvents; }
			set { clientSideEvents = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Category("CSS Settings")]
		[System.ComponentModel.Description("Property used to define the CSS Settings.")]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		public virtual ComboBoxCssSettings CssSettings {
			get { return cssSettings; }
			set { cssSettings = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("Gets or sets the field of the data source that provides the text content of the list items.")]
		public string DataTextField {
			get {
				object value = ViewState["DataTextField"];
				return value != null ? value.ToString() : string.Empty;
			}
			set { ViewState["DataTextField"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("Gets or sets the field of the data source that provides the value of each list item.")]
		public string DataValueField {
			get {
				object value = ViewState["DataValueField"];
				// With no DataValueField set, the text field doubles as the value field, so bound
				// items get the same Text and Value.
				return value != null ? value.ToString() : DataTextField;
			}
			set { ViewState["DataValueField"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		public virtual ComboBoxDetailCollection Details {
			get {
				if(detailsCollection == null)
					detailsCollection = new ComboBoxDetailCollection();
				return detailsCollection;
			}
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("Gets or sets the text that is displayed in the combobox when no item is selected.")]
		public string EmptyText {
			get {
				object value = ViewState["EmptyText"];
				return value != null ? value.ToString() : "";
			}
			set { ViewState["EmptyText"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the on demand loading feature is enabled.")]
		public bool EnableLoadOnDemand {
			get {
				object value = ViewState["EnableLoadOnDemand"];
				return value != null && (bool)value;
			}
			set { ViewState["EnableLoadOnDemand"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether items are loaded on demand when the drop down menu is scrolled.")]
		public bool EnableVirtualScrolling {
			get {
				object value = ViewState["EnableVirtualScrolling"];
				return value != null && (bool)value;
			}
			set { ViewState["EnableVirtualScrolling"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(ComboBoxFilterType.None)]
		[System.ComponentModel.Description("Gets or sets the type of the filter that is used by the combobox.")]
		public ComboBoxFilterType FilterType {
			get {
				object value = ViewState["FilterType"];
				return value != null ? (ComboBoxFilterType)value : ComboBoxFilterType.None;
			}
			set { ViewState["FilterType"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the combobox will be focused when the page is loaded.")]
		public bool Focused {
			get {
				object value = ViewState["Focused"];
				return value != null && (bool)value;
			}
			set { ViewState["Focused"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("The folder containing the css stylesheet.")]
		public string FolderStyle {
			get {
				object value = ViewState["FolderStyle"];
				return value != null ? value.ToString() : string.Empty;
			}
			set {
				bool changed = false;
				// Counts as a change only after LoadPostData has marked a postback, and only when
				// no folder was stored before or the folder differs. The per-request stylesheet
				// flag is then cleared so the stylesheet reference is added again for the new
				// folder, and rebinding is requested.
				if(IsPostBack && (ViewState["FolderStyle"] == null || value != ViewState["FolderStyle"].ToString()))
					changed = true;
				ViewState["FolderStyle"] = value;
				if(changed) {
					((Obout.Interface.Interfaces.IOboutControl)this).StyleSheetReferenceAdded = false;
					Obout.Interface.OboutControlFactory.AddStyleSheetReferences(this);
					RequiresDataBinding = true;
				}
			}
		}

		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[System.Web.UI.TemplateContainer(typeof(ComboBoxFooterTemlateContainer))]
		public System.Web.UI.ITemplate FooterTemplate {
			get { return _footerTemplate; }
			set { _footerTemplate = value; }
		}

		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[System.Web.UI.TemplateContainer(typeof(ComboBoxHeaderTemlateContainer))]
		public System.Web.UI.ITemplate HeaderTemplate {
			get { return _headerTemplate; }
			set { _headerTemplate = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerDefaultProperty)]
		public virtual ComboBoxItemCollection Items {
			get {
				if(itemsCollection == null)
					itemsCollection = new ComboBoxItemCollection();
				return itemsCollection;
			}
		}

		[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[System.Web.UI.TemplateContainer(typeof(ComboBoxItemTemlateContainer))]
		public System.Web.UI.ITemplate ItemTemplate {
			get { return _itemTemplate; }
			set { _itemTemplate = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("Loading ...")]
		[System.ComponentModel.Description("Gets or sets the text that is displayed while the combobox loads its items on demand.")]
		public string LoadingText {
			get {
				object value = ViewState["LoadingText"];
				return value != null ? value.ToString() : "Loading ...";
			}
			set { ViewState["LoadingText"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(typeof(System.Web.UI.WebControls.Unit), "0px")]
		[System.ComponentModel.Description("The width of the drop down menu.")]
		public System.Web.UI.WebControls.Unit MenuWidth {
			get {
				object value = ViewState["MenuWidth"];
				// With no MenuWidth set, the drop-down takes the combo box's own Width.
				return value != null ? (System.Web.UI.WebControls.Unit)value : this.Width;
			}
			set { ViewState["MenuWidth"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(ComboBoxMode.ComboBox)]
		[System.ComponentModel.Description("Gets or sets the mode in which the CombobBox operates.")]
		public ComboBoxMode Mode {
			get {
				object value = ViewState["Mode"];
				return value != null ? (ComboBoxMode)value : ComboBoxMode.ComboBox;
			}
			set { ViewState["Mode"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(",")]
		[System.ComponentModel.Description("Gets or sets a value indicating the character(s) that will be used to separate a multi item selection.")]
		public string MultiSelectionSeparator {
			get {
				object value = ViewState["MultiSelectionSeparator"];
				return value != null ? value.ToString() : ",";
			}
			set { ViewState["MultiSelectionSeparator"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the drop down list with items should be opened when the combobox is focused.")]
		public bool OpenOnFocus {
			get {
				object value = ViewState["OpenOnFocus"];
				return value == null || (bool)value;
			}
			set { ViewState["OpenOnFocus"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("Gets or sets a value indicating the selected index.")]
		public int SelectedIndex {
			get {
				object value = ViewState["SelectedIndex"];
				return value != null ? (int)value : -1;
			}
			set {
				// Marks the index as assigned in code and mirrors it into SelectedIndexes as a
				// single number; for example 3 gives "3". Assigning -1 also clears SelectedValue
				// and SelectedText.
				_isSpecifiedSelectedIndex = true;
				ViewState["SelectedIndex"] = value;
				SelectedIndexes = value.ToString();
				if(value == -1) {
					SelectedValue = "";
					SelectedText = "";
				}
			}
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("-1")]
		[System.ComponentModel.Description("Gets or sets a value indicating the selected indexes.")]
		public string SelectedIndexes {
			get {
				object value = ViewState["SelectedIndexes"];
				// In multiple selection mode this holds comma-separated indexes such as "1,3";
				// "-1" means nothing is selected.
				return value != null ? value.ToString() : "-1";
			}
			set { ViewState["SelectedIndexes"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("Gets or sets the selected text of the ComboBox.")]
		public string SelectedText {
			get {
				object value = ViewState["SelectedText"];
				return value != null ? value.ToString() : "";
			}
			set { ViewState["SelectedText"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("Gets or sets the selected value of the ComboBox.")]
		public string SelectedValue {
			get {
				object value = ViewState["SelectedValue"];
				return value != null ? value.ToString() : "";
			}
			set { ViewState["SelectedValue"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(typeof(System.Web.UI.WebControls.ListSelectionMode), "Single")]
		[System.ComponentModel.Description("Gets or sets a value indicating the selection mode used by the ComboBox.")]
		public System.Web.UI.WebControls.ListSelectionMode SelectionMode {
			get {
				object value = ViewState["SelectionMode"];
				return value != null ? (System.Web.UI.WebControls.ListSelectionMode)value : System.Web.UI.WebControls.ListSelectionMode.Single;
			}
			set { ViewState["SelectionMode"] = value; }
		}

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Description("Gets or sets a value indicating whether the image of the selected item (if any) should be displayed in the top section of the combobox.")]
		public bool ShowSelectedImage {
			get {
				object value = ViewState["ShowSelectedImage"];
				return value != null && (bool)value;
			}
			set { ViewState["ShowSelectedImage"] = value; }
		}

		protected string ClientObjectID {
			get {
				// Computed by the factory on first use and cached; all element IDs and the script
				// variable name derive from it.
				if(string.IsNullOrEmpty(clientObjectID))
					clientObjectID = Obout.Interface.OboutControlFactory.GetClientObjectID(this);
				return clientObjectID;
			}
			set { clientObjectID = value; }
		}

		protected virtual string GetMainContainerID()
		{
			// Element IDs embed ClientObjectID; for example, with ClientObjectID "cb1" the text
			// box ID is "ob_Cbocb1TB".
			return "ob_Cbo" + ClientObjectID + "MainContainer";
		}
		protected virtual string GetItemsContainerID()
		{
			return "ob_Cbo" + ClientObjectID + "ItemsContainer";
		}
		protected virtual string GetTextBoxID()
		{
			return "ob_Cbo" + ClientObjectID + "TB";
		}
		protected virtual string GetItemsInnerTableID()
		{
			return "ob_iDdl" + ClientObjectID + "ItemsInCont";
		}
		protected virtual string GetSelectedValueStorageID()
		{
			// The selected-value hidden field uses the control's UniqueID as its ID; LoadPostData
			// reads the posted value under this.UniqueID.
			return this.UniqueID;
		}
		protected virtual string GetSelectedIndexStorageID()
		{
			return "ob_Cbo" + ClientObjectID + "SIS";
		}
		
		/// <summary>
		/// Creates the settings objects, the value index map and the snapshot dictionary. The
		/// isTrackingPreviousViewState flag enables StoreCurrentViewState.
		/// </summary>
		public ComboBox() {
			this.valueIndexedItems = new System.Collections.Generic.Dictionary<string, int>();
			Obout.ComboBox.ComboBox.availableClientIds = new System.Collections.Hashtable();
			this.cssSettings = new Obout.ComboBox.ComboBoxCssSettings();
			this.clientSideEvents = new Obout.ComboBox.ComboBoxClientSideEvents();
			this.controlHierarchyCreated = false;
			this.IsPostBack = false;
			this.IsDetail = false;
			this.previousViewState = new System.Collections.Generic.Dictionary<string, object>();
			this.isTrackingPreviousViewState = true;
		}

		protected override void OnInit(System.EventArgs e)
		{
			// The helper is created before base initialization so that it is ready for OnPreRender
			// and for the IOboutControl.ScriptManager property.
			scriptManager = new Obout.Interface.ScriptManagerHelper(this);

			base.OnInit(e);
		}

		protected override void CreateChildControls()
		{
			// The base class may already build the hierarchy through the data-source overload
			// below. EnsureControlHierarchy builds it from the declared Items when that has not
			// happened.
			base.CreateChildControls();

			EnsureControlHierarchy();
		}

		protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
		{
			// The returned count is what CompositeDataBoundControl keeps in view state to rebuild
			// the same number of items on postback.
			return CreateControlHierarchy(dataSource, dataBinding);
		}
		protected virtual void StoreCurrentViewState()
		{
			// Records Enabled only the first time the hierarchy is built, so later rebuilds keep
			// the original value for comparison in CheckViewStateRequiresDataBinding.
			if (isTrackingPreviousViewState && 
				!previousViewState.ContainsKey("Enabled")) 
			{
				previousViewState.Add("Enabled", this.Enabled);
			}			
		}

		private int CreateControlHierarchy(System.Collections.IEnumerable dataSource, bool dataBinding) {

			// The order matters: the snapshot comes first, then the structure, which creates
			// containerBodyContent and mainContainer. Items are created next, then the detail
			// control, then binding, which needs the text box and footer container to exist.
			StoreCurrentViewState();

            CreateControlStructure();

			int dataItemsCount = 0;
			// At design time only the structure is built, the method returns 0, and
			// controlHierarchyCreated stays false.
			if(!Obout.Interface.OboutControlFactory.IsDesignTimeRender(this)) {
				dataItemsCount = CreateAllItems(dataSource, dataBinding);

				if(Details.Count > 0)
					CreateDetails();

				controlHierarchyCreated = true;
				BindControlHierarchy();
			}

			// When this flag is set, the message literal is appended to the main container; if
			// markup display is also off, the container's other children are removed first.
			if(limitForStandardVersionExceeded) {
				if(!displayHtmlMarkup)
					mainContainer.Controls.Clear();
				mainContainer.Controls.Add(CreateExpirationMessage());
			}

			return dataItemsCount;
	    }

		/// <summary>
		/// Binds the footer template with the item count as both loaded and total count, then
		/// chooses the text box content.
		/// </summary>
		private void BindControlHierarchy() {
			if(_footerTemplateContainer != null)
				BindFooterTemplateContainer(Items.Count, Items.Count);

			// Custom text is shown only when custom text is allowed, no index is selected and the
			// text is non-empty. Otherwise EmptyText is shown if set; with neither, the text box
			// keeps whatever text it already has.
			if(!string.IsNullOrEmpty(SelectedText) && AllowCustomText && SelectedIndex == -1) {
				textBox.Text = SelectedText;
			} else if(!string.IsNullOrEmpty(EmptyText)) {
				textBox.Text = EmptyText;
			}
		}

		private void BindFooterTemplateContainer(int itemsLoadedCount, int itemsCount) {
			_footerTemplateContainer.ItemsLoadedCount = itemsLoadedCount;
			_footerTemplateContainer.ItemsCount = itemsCount;
			_footerTemplateContainer.DataBind(); 
		}

		private void EnsureControlHierarchy()
		{
			if (!controlHierarchyCreated)
				CreateControlHierarchy(null, false);
		}

		private int CreateAllItems(System.Collections.IEnumerable data, bool useDataSource) {
			int index = 0;
			// Declared Items are created when there is no data, or when binding with
			// AppendDataBoundItems on. For example, with 2 declared items and 3 bound rows, the
			// declared items get indexes 0 and 1 and the rows get 2 to 4, and the method returns
			// 5.
			if(data == null || (useDataSource && AppendDataBoundItems)) {
				foreach(ComboBoxItem definedItem in Items) {
					CreateComboBoxItem(null, false, definedItem, index);
					index ++;
				}
			}

			if(data != null) {
				ComboBoxItem createdItem;
				foreach(object dataItem in data) {
					createdItem = CreateComboBoxItem(dataItem, useDataSource, null, index);
					// Each data item is appended to Items, so later code such as
					// GetSortedItemsInJSON and LoadPostData sees declared and bound items in one
					// list.
					Items.Add(createdItem);
					index ++;
				}
			}
			return index;
		}

		private ComboBoxItem CreateComboBoxItem(object dataItem, bool useDataSource, ComboBoxItem item, int itemIndex) {
			// A null item means a new item is created for a data row; a non-null item is a
			// declared item being placed in the list.
			bool isPredefinedItem = true;
			if(item == null) {
				item = new ComboBoxItem();
				isPredefinedItem = false;
			}
			// The item joins the control tree before it builds its own children, so it has an
			// owner, a naming context and view state when ItemCreated handlers see it.
			containerBodyContent.Controls.Add(item);

			item._owner = this;
			item.CreateControlHierarchy();
			// ImageUrl is captured before ItemCreated so that a handler which changes it triggers
			// a rebind even when no data binding takes place.
			string existingImageUrl = item.ImageUrl;

			OnItemCreated(new ComboBoxItemEventArgs(item));

			if(useDataSource || isPredefinedItem) {
				if(!isPredefinedItem) {
					// Only new items read Text, Value and DataItem from the row; declared items
					// keep their own values but still raise ItemDataBound.
					item.Text = System.Web.UI.DataBinder.GetPropertyValue(dataItem, DataTextField, null);
					item.Value = System.Web.UI.DataBinder.GetPropertyValue(dataItem, DataValueField, null);
					item.DataItem = dataItem;
				}

				OnItemDataBound(new ComboBoxItemEventArgs(item));
				item.BindControlHierarchy();
			} else if(item.ImageUrl != existingImageUrl) {
				item.BindControlHierarchy();
			}

			if(item.Selected) {
				// In single mode every Selected item overwrites SelectedIndex, so the last
				// selected item wins. Its text and value are copied only on the first request, so
				// posted values are not overwritten on postback. The specified flag is cleared
				// because this index came from an item rather than from code.
				if(this.SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Single) {
					SelectedIndex = itemIndex;
					if(!Page.IsPostBack) {
						SelectedValue = item.Value;
						SelectedText = item.Text;
					}
					_isSpecifiedSelectedIndex = false;
				} else {
					// Multiple mode builds a comma list: starting from "-1", selected items 1 and
					// then 3 give "1" and then "1,3".
					if(SelectedIndexes == "-1")
						SelectedIndexes = ""; else
						SelectedIndexes += ",";
                    
					SelectedIndexes += itemIndex;
				}
			}

			return item;
		}

		protected virtual void CreateDetails() {
			// Only the first entry in Details is used. It is flagged as a detail before it joins
			// the tree, so that its own CreateTopContainer hides its top section.
			detail = Details[0];
			detail.IsDetail = true;
			mainContainer.Controls.Add(detail);
		}

		protected virtual void CreateControlStructure() {
			// An empty Unit converts to an empty string, so a combo box with no Width gets 150
			// pixels.
			if(string.IsNullOrEmpty(this.Width.ToString()))
				this.Width = System.Web.UI.WebControls.Unit.Pixel(150);

			mainContainer = new Obout.Interface.OboutDiv();
			mainContainer.ID = this.GetMainContainerID();

			mainContainer.Width = this.Width;
			// The class is chosen from Enabled at build time; CheckViewStateRequiresDataBinding
			// corrects it at render if Enabled has changed since.
			mainContainer.CssClass = (this.Enabled ? CssSettings.TopContainer_Normal : CssSettings.TopContainer_Disabled);

			this.Controls.Add(mainContainer);
			
			CreateTopContainer();
			// The drop-down and both hidden fields exist only outside design time.
			if(!Obout.Interface.OboutControlFactory.IsDesignTimeRender(this)) {
				CreateItemsContainer();
				CreateSelectedValueStorage();
				CreateSelectedIndexStorage();
			}

			Obout.Interface.OboutControlFactory.CreateChildControls(this);

			// The design-time preview floats the container and uses embedded images when no style
			// folder is set. TextBox mode and any other non-ComboBox mode get the same textbox
			// images, and the input is hidden.
			if(Obout.Interface.OboutControlFactory.IsDesignTimeRender(this)) {
				mainContainer.Style["float"] = "left";

				if(string.IsNullOrEmpty(FolderStyle)) {
					if(Mode == ComboBoxMode.ComboBox) {
						topLeft.Style["background-image"] = GetEmbeddedImageUrl("horizontal.png");
						topRight.Style["background-image"] = GetEmbeddedImageUrl("horizontal.png");
						content.Style["background-image"] = GetEmbeddedImageUrl("vertical.png");
					}
					else if (Mode == ComboBoxMode.TextBox) {
						topLeft.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						topRight.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						content.Style["background-image"] = GetEmbeddedImageUrl("vertical.png");
					}
					else {
						topLeft.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						topRight.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						content.Style["background-image"] = GetEmbeddedImageUrl("vertical.png");
					}
				}

				textBox.Style["display"] = "none";
			}
		}

		/// <summary>
		/// Builds the web resource URL for an image in the embedded black_glass images folder; the
		/// name must match an embedded resource registered as a web resource.
		/// </summary>
		public string GetEmbeddedImageUrl(string imageName) {
			return Page.ClientScript.GetWebResourceUrl(
				this.GetType(),
				"Obout.ComboBox.resources.styles.black_glass.images." + imageName);
		}

		/// <summary>
		/// Appends the new div to the given container and returns it, so callers can nest further
		/// divs inside it.
		/// </summary>
		internal virtual Obout.Interface.OboutDiv CreateDiv(System.Web.UI.Control container, string cssClass) {
			Obout.Interface.OboutDiv retValue = new Obout.Interface.OboutDiv();
			retValue.CssClass = cssClass;
			container.Controls.Add(retValue);
			return retValue;
		}

		protected virtual void CreateTopContainer() {
			Obout.Interface.OboutDiv container = CreateDiv(mainContainer, "");
			container.ToolTip = ToolTip;

			topLeft = CreateDiv(container, CssSettings.TopContainer_LeftSide);
			// TextBox mode swaps the right-side class and adds a second class to the content div.
			// For example, the content div class becomes TopContainer_Content + " " +
			// TopContainer_Content_TextBox.
			topRight = CreateDiv(container, Mode != ComboBoxMode.TextBox ? CssSettings.TopContainer_RightSide : CssSettings.TopContainer_RightSide_TextBox);
			content = CreateDiv(container, CssSettings.TopContainer_Content + (Mode != ComboBoxMode.TextBox ? "" : " " + CssSettings.TopContainer_Content_TextBox));

			Obout.Interface.OboutDiv textBoxContainer = CreateDiv(content, "");

			textBox = new System.Web.UI.WebControls.TextBox();
			textBox.ID = GetTextBoxID();
			// A read-only TextBox does not load its posted value, which is why LoadPostData reads
			// the text from the post collection when editing is off.
			textBox.ReadOnly = !AllowEdit;
			textBox.CssClass = CssSettings.InputElement;
            textBox.TabIndex = TabIndex;

			// The empty-text class is added unless custom text is allowed and stored custom text
			// exists; LoadPostData removes it once real text is posted.
			if(!string.IsNullOrEmpty(EmptyText) && (!AllowCustomText || string.IsNullOrEmpty(SelectedText))) {
				textBox.CssClass += " " + CssSettings.InputElement_EmptyText;
			}

			textBox.Attributes["autocomplete"] = "off";
			
			// A detail combo box hides its whole top section and main container.
			if(IsDetail) {
				topLeft.Style["display"] = "none";
				topRight.Style["display"] = "none";
				content.Style["display"] = "none";
				mainContainer.Style["display"] = "none";
			}

			textBoxContainer.Controls.Add(textBox);
		}

		protected virtual void CreateItemsContainer() {
			itemsContainer = new Obout.Interface.OboutDiv();
			itemsContainer.ID = GetItemsContainerID();
			itemsContainer.CssClass = CssSettings.ItemsContainer;
			itemsContainer.Width = MenuWidth;
			// The drop-down starts hidden. Header, body, footer and loading indicator are added in
			// that order, which sets their order in the markup.
			itemsContainer.Style["display"] = "none";

			CreateItemsContainerHeader();
			CreateItemsContainerBody();
			CreateItemsContainerFooter();
			if(EnableLoadOnDemand)
				CreateLoadingIndicator();

			mainContainer.Controls.Add(itemsContainer);
		}

		protected virtual void CreateItemsContainerHeader() {
			// The header class gets "WT" appended when a header template exists, for example
			// "ob_iCboICHWT" instead of "ob_iCboICH".
			Obout.Interface.OboutDiv headerContainer = CreateDiv(itemsContainer, this.cssClassPrefix + (HeaderTemplate == null ? "ICH" : "ICHWT"));
			CreateDiv(headerContainer, this.cssClassPrefix + "ICHCL");
			Obout.Interface.OboutDiv headerContentContainer = CreateDiv(headerContainer, this.cssClassPrefix + "ICHCM");
			CreateDiv(headerContainer, this.cssClassPrefix + "ICHCR");

			if(HeaderTemplate != null) {
				ComboBoxHeaderTemlateContainer item = new ComboBoxHeaderTemlateContainer(this);
				HeaderTemplate.InstantiateIn(item);
				headerContentContainer.Controls.Add(item);
			}
		}

		protected virtual void CreateItemsContainerBody() {
			Obout.Interface.OboutDiv bodyContainer = CreateDiv(itemsContainer, this.cssClassPrefix + "ICB");
			Obout.Interface.OboutDiv bodyLeftContainer = CreateDiv(bodyContainer, this.cssClassPrefix + "ICBL");
			CreateDiv(bodyLeftContainer, this.cssClassPrefix + "ICBLI");

			containerBodyContent = new Obout.Interface.HtmlControls.OboutUl();
			bodyContainer.Controls.Add(containerBodyContent);
			containerBodyContent.CssClass = this.cssClassPrefix + "ICBC";
			containerBodyContent.Height = this.Height;
			// Height sets both the height and the min-height of the item list.
			containerBodyContent.Style["min-height"] = this.Height.ToString();

			Obout.Interface.OboutDiv bodyRightContainer = CreateDiv(bodyContainer, this.cssClassPrefix + "ICBR");
			CreateDiv(bodyRightContainer, this.cssClassPrefix + "ICBRI");
		}

		protected virtual void CreateItemsContainerFooter() {
			Obout.Interface.OboutDiv footerContainer = CreateDiv(itemsContainer, this.cssClassPrefix + (FooterTemplate == null ? "ICF" : "ICFWT"));
			CreateDiv(footerContainer, this.cssClassPrefix + "ICFCL");
			Obout.Interface.OboutDiv footerContentContainer = CreateDiv(footerContainer, this.cssClassPrefix + "ICFCM");
			CreateDiv(footerContainer, this.cssClassPrefix + "ICFCR");

			// The footer is only instantiated here; BindControlHierarchy later binds it with the
			// item counts.
			if(FooterTemplate != null)
				InstantiateFooterTemplate(footerContentContainer, Items.Count, Items.Count);
		}

		/// <summary>
		/// Keeps the instantiated container in _footerTemplateContainer, which
		/// BindFooterTemplateContainer later binds. The count parameters are not used here.
		/// </summary>
		private void InstantiateFooterTemplate(Obout.Interface.OboutDiv container, int itemsLoadedCount, int itemsCount) {
			_footerTemplateContainer = new ComboBoxFooterTemlateContainer(this);
			FooterTemplate.InstantiateIn(_footerTemplateContainer);
			container.Controls.Add(_footerTemplateContainer);
		}

		protected virtual void CreateSelectedValueStorage() {
			selectedValueStorage = new System.Web.UI.HtmlControls.HtmlInputHidden();
			selectedValueStorage.ID = GetSelectedValueStorageID();
			mainContainer.Controls.Add(selectedValueStorage);
		}

		protected virtual void CreateSelectedIndexStorage() {
			selectedIndexStorage = new System.Web.UI.HtmlControls.HtmlInputHidden();
			selectedIndexStorage.ID = GetSelectedIndexStorageID();
			// The index field sits inside the content div, while the value field sits in the main
			// container.
			content.Controls.Add(selectedIndexStorage);
		}

		/// <summary>
		/// Builds a hidden three-part bar with LoadingText in the middle; it is created only when
		/// on-demand loading is enabled.
		/// </summary>
		protected virtual void CreateLoadingIndicator() {
			Obout.Interface.OboutDiv container = new Obout.Interface.OboutDiv();
			itemsContainer.Controls.Add(container);

			container.Style["display"] = "none";
			Obout.Interface.OboutDiv loadingIndicatorLeft = new Obout.Interface.OboutDiv();
			Obout.Interface.OboutDiv loadingIndicatorMiddle = new Obout.Interface.OboutDiv();
			Obout.Interface.OboutDiv loadingIndicatorRight = new Obout.Interface.OboutDiv();

			container.CssClass = cssClassPrefix + "LI";
			loadingIndicatorLeft.CssClass = cssClassPrefix + "LI_L";
			loadingIndicatorMiddle.CssClass = cssClassPrefix + "LI_M";
			loadingIndicatorRight.CssClass = cssClassPrefix + "LI_R";

			System.Web.UI.WebControls.Literal content = new System.Web.UI.WebControls.Literal();
			content.Text = LoadingText;
			loadingIndicatorMiddle.Controls.Add(content);

			container.Controls.Add(loadingIndicatorLeft);
			container.Controls.Add(loadingIndicatorMiddle);
			container.Controls.Add(loadingIndicatorRight);
		}
	
		string Obout.Interface.Interfaces.IOboutControl.CreateClientScript(bool createOnlyClientObject) {
			// Returns an empty script when markup display is off.
			if(displayHtmlMarkup)
				return RenderClientScript(createOnlyClientObject);
			return "";
		}

		protected virtual string RenderClientScript(bool createOnlyClientObject) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			// Make sure the component can be reloaded by an UpdatePanel  
			sb.Append(" if(typeof(" + ClientObjectID + ")!='undefined'){if(typeof(" + ClientObjectID + ".destruct)=='function'){" + ClientObjectID + ".destruct();}}");

			if(!createOnlyClientObject) {
				// The full script declares a global variable and an init function. The function
				// retries every 500 ms, up to 30 attempts (about 15 seconds), until both client
				// libraries are defined, and shows an alert after that.
				sb.Append("var " + ClientObjectID + ";");
				sb.Append("function initRalteNo__" + ClientObjectID + "(attempts){ ");
				sb.Append("if(typeof(ralteNoJSLoaded) == \"undefined\" || typeof(Obout.ComboBox) == \"undefined\") {if(attempts<30){window.setTimeout(\"initRalteNo__" + ClientObjectID + "(\" + (attempts+1) + \")\", 500);}else{alert(\"There was a problem referencing obout ComboBox javascript files.  Please contact support@vendor.example for support.\");}return;}");
				sb.Append("try{");
			}

			// The constructor arguments are positional, so any change here must keep their order
			// in step with the client-side constructor.
			sb.Append(ClientObjectID + " = new Obout.ComboBox(");
			sb.Append("\"" + this.UniqueID + "\",");
			sb.Append("\"" + ClientObjectID + "\",");
			sb.Append("\"" + mainContainer.ClientID + "\",");
			sb.Append("\"" + itemsContainer.ClientID + "\",");
			sb.Append("\"" + textBox.ClientID + "\",");
			sb.Append("\"" + selectedValueStorage.ClientID + "\",");
			sb.Append("\"" + selectedIndexStorage.ClientID + "\",");
			// Single mode passes a number, for example 2; multiple mode passes a quoted,
			// JavaScript-encoded list such as "1,3".
			sb.Append((SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Single ? SelectedIndex.ToString() : "\"" + System.Web.HttpUtility.JavaScriptStringEncode(SelectedIndexes) + "\"") + ",");
			sb.Append("\"" + Width + "\",");
			sb.Append("\"" + Height + "\",");
			sb.Append("\"" + MenuWidth + "\",");
			sb.Append(Enabled.ToString().ToLower() + ",");
			sb.Append(Focused.ToString().ToLower() + ",");
			sb.Append(ClientSideEvents.SerializeToJSON() + ",");
			sb.Append(AutoClose.ToString().ToLower() + ",");
			sb.Append(AutoPostBack.ToString().ToLower() + ",");
			if(AutoPostBack) {
				// With AutoPostBack on, the client gets a function that posts back with the
				// selected-value field's UniqueID as the event target.
				sb.Append("function() {" + Page.ClientScript.GetPostBackEventReference(this.selectedValueStorage, this.selectedValueStorage.UniqueID) + "},");
			} else {
				sb.Append("null,");
			}
			sb.Append(CssSettings.SerializeToJSON() + ",");
			sb.Append(AllowCustomText.ToString().ToLower() + ",");
			sb.Append((SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Multiple).ToString().ToLower() + ",");
			sb.Append(AutoValidate.ToString().ToLower() + ",");
			// Escapes double quotes and CRLF pairs so that EmptyText fits inside a JavaScript
			// string literal.
			sb.Append("\"" + EmptyText.Replace("\"", "\\\"").Replace("\r\n", "\\r\\n") + "\",");
			// Custom text is sent only when custom text is allowed and no index is selected, which
			// matches the rule BindControlHierarchy uses for the text box.
			if(AllowCustomText && SelectedIndex == -1) {
				sb.Append("\"" + System.Web.HttpUtility.JavaScriptStringEncode(SelectedText) + "\",");
			} else {
				sb.Append("\"\",");
			}
			
			sb.Append(EnableLoadOnDemand.ToString().ToLower() + ",");
			sb.Append(EnableVirtualScrolling.ToString().ToLower() + ",");
			// Both enums are passed as their integer values.
			sb.Append(((int)Mode).ToString() + ",");
			sb.Append(((int)FilterType).ToString() + ",");
			sb.Append((FooterTemplate != null).ToString().ToLower() + ",");
			sb.Append("\"" + MultiSelectionSeparator + "\",");
			sb.Append(OpenOnFocus.ToString().ToLower() + ",");
			sb.Append(ShowSelectedImage.ToString().ToLower() + ",");
			sb.Append(GetSortedItemsInJSON() + ",");
			sb.Append(IsDetail.ToString().ToLower() + ",");
			// An empty string is passed when there is no detail combo box.
			sb.Append("\"" + (detail == null ? "" : detail.ClientObjectID) + "\",");

			sb.Append(createOnlyClientObject.ToString().ToLower());
			sb.Append(");");

			if(!createOnlyClientObject) {
				sb.Append("return " + ClientObjectID + ";");
				sb.Append("}catch(e){alert(\"There was an error initializing obout ComboBox with ID " + ClientObjectID + ".\\n\\n\" + e.message + \"\\n\\nPlease contact support@vendor.example for help.\");}}");
				sb.Append(" initRalteNo__" + ClientObjectID + "(0); ");
			}
			return sb.ToString();
		}

		protected virtual string GetSortedItemsInJSON() {
			// Records the first index of each value before sorting, because sorting loses the
			// original positions.
			int itemIndex = 0;
			foreach(ComboBoxItem item in Items) {
				if(!valueIndexedItems.ContainsKey(item.Value))
					valueIndexedItems.Add(item.Value, itemIndex);
				itemIndex ++;
			}
			System.Collections.ArrayList itemsSorter = new System.Collections.ArrayList(Items);
			itemsSorter.Sort(new ComboBoxItemSortComparer());

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("[");
			itemIndex = 0;
			// Emits each item's original index in the comparer's order. For example, with values
			// "b", "a", "c", a comparer that orders a, b, c yields "[1,0,2]". Items that share a
			// value all emit the first index of that value.
			foreach(ComboBoxItem item in itemsSorter) {
				if(itemIndex > 0)
					sb.Append(",");

				if(valueIndexedItems.ContainsKey(item.Value))
					sb.Append(valueIndexedItems[item.Value]);
				else
					sb.Append(itemIndex);

				itemIndex ++;
			}
			sb.Append("]");
			return sb.ToString();
		}

		protected override void OnPreRender(System.EventArgs e) {
			// Registers the shared scripts, then includes the JSON and ComboBox scripts once per
			// page, checking their keys first.
			Obout.Interface.OboutControlFactory.RegisterClientScripts(this, typeof(Obout.Interface.OboutDropDownList), null);
			base.OnPreRender(e);

			if(!scriptManager.IsClientScriptIncludeRegistered("RalteNoJSON"))
				scriptManager.RegisterClientScriptInclude("RalteNoJSON", Page.ClientScript.GetWebResourceUrl(typeof(ComboBox), "Obout.ComboBox.resources.scripts.JSON.min.js"));

			if(!scriptManager.IsClientScriptIncludeRegistered("RalteNo"))
				scriptManager.RegisterClientScriptInclude("RalteNo", Page.ClientScript.GetWebResourceUrl(typeof(ComboBox), "Obout.ComboBox.resources.scripts.ComboBox.min.js"));

			// These registrations make LoadPostData and RaisePostBackEvent run on every postback,
			// even when no posted key matches the control. The discarded GetCallbackEventReference
			// result is called for its side effect of registering the callback script.
			Page.RegisterRequiresRaiseEvent(this);
			Page.RegisterRequiresPostBack(this);
			Page.ClientScript.GetCallbackEventReference(this, null, null, null);
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// The hidden fields are filled from the view-state selection just before output, so
			// the browser starts with the current server-side selection.
			EnsureChildControls();
			CheckViewStateRequiresDataBinding();
			if(displayHtmlMarkup && !Obout.Interface.OboutControlFactory.IsDesignTimeRender(this)) {
				selectedValueStorage.Value = SelectedValue;
				selectedIndexStorage.Value = (SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Single ? SelectedIndex.ToString() : SelectedIndexes);
			}

			Obout.Interface.OboutControlFactory.Render(this, writer);
		}

		/// <summary>
		/// If Enabled changed after the hierarchy was built, the container class is switched and
		/// the text box is reset to EmptyText when one is set.
		/// </summary>
		protected virtual void CheckViewStateRequiresDataBinding(){
			if(this.previousViewState.ContainsKey("Enabled")) {
				bool enabled = (bool)previousViewState["Enabled"];
				if(this.Enabled != enabled) {
					mainContainer.CssClass = (this.Enabled ? CssSettings.TopContainer_Normal : CssSettings.TopContainer_Disabled);
					if(!string.IsNullOrEmpty(EmptyText)) {
						textBox.Text = EmptyText;
					}
				}
			}
		}
		
		/// <summary>
		/// Matches by substring: the first key in AllKeys order that contains postDataKey wins. For
		/// example, "ctl00$ob_Cbocb1TB" matches "ob_Cbocb1TB". Returns "" when no key matches or
		/// the collection is null.
		/// </summary>
		protected virtual string GetItemInPostCollection(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection) {
			string retValue;
			if(postCollection != null && postCollection.AllKeys != null) {
				foreach(string key in postCollection.AllKeys) {
					if(key != null && key.IndexOf(postDataKey) != -1)
					{
						retValue = postCollection[key];
						return retValue;
					}
				}
			}
			return "";
		}

		public virtual bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection) {
			// The text box loads its own posted text unless it is read-only, in which case the
			// text is taken from the post collection here.
			IsPostBack = true;
			this.selectedValueStorage.Value = postCollection[this.UniqueID];

			if(!AllowEdit) {
				this.textBox.Text = GetItemInPostCollection(GetTextBoxID(), postCollection);
			}

			// Old value and text are kept so that change detection compares against the values
			// from before this postback.
			string oldSelectedValue = SelectedValue;
			string oldSelectedText = SelectedText;

			SelectedText = this.textBox.Text;
			SelectedValue = this.selectedValueStorage.Value;

			int newSelectedIndex = -1;
			raiseChangeEvent = false;
			raiseTextChangedEvent = false;
			if(this.SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Single) {
				// If the posted index does not parse, the selection and change flag are left
				// alone. Otherwise a new index is adopted only when the value changed and no index
				// was assigned in code. For example, old value "7" at index 2 and posted value "9"
				// at index 4 give Items[2] unselected, SelectedIndex 4 and Items[4] selected.
				if(int.TryParse(this.selectedIndexStorage.Value, out newSelectedIndex)) {				
					if(oldSelectedValue != SelectedValue)
						raiseChangeEvent = true;

					if(!_isSpecifiedSelectedIndex) {
						if(SelectedIndex != -1 && Items.Count > SelectedIndex)
							Items[SelectedIndex].Selected = false;

						if(raiseChangeEvent)
							SelectedIndex = (int)newSelectedIndex;
					}

					if(SelectedIndex != -1 && Items.Count > SelectedIndex)
						Items[SelectedIndex].Selected = true;
				}
			} else {
				if(oldSelectedValue != SelectedValue)
					raiseChangeEvent = true;
					
				this.SelectedIndexes = this.selectedIndexStorage.Value;
				// Wrapping the list in commas makes matching exact: in ",1,11," the search for
				// ",1," finds only index 1, not 11.
				string mSlctdIndxs = "," + this.SelectedIndexes + ",";
				
				int j = 0;
				foreach(ComboBoxItem item in this.Items) {
					if(mSlctdIndxs.IndexOf("," + j + ",") != -1)
						item.Selected = true;
					else
						item.Selected = false;

					j++;
				}
			}

			// Read again because assigning SelectedIndex -1 above clears SelectedValue and
			// SelectedText.
			SelectedText = this.textBox.Text;
			SelectedValue = this.selectedValueStorage.Value;
			// Text changes count only when custom text is allowed, no item is selected, and the
			// text differs from both the old text and EmptyText.
			if(AllowCustomText && SelectedIndex == -1 && SelectedText != oldSelectedText && SelectedText != EmptyText) {
				raiseTextChangedEvent = true;
			}
			if(!string.IsNullOrEmpty(SelectedText) && SelectedText != EmptyText) {
				textBox.CssClass = CssSettings.InputElement;
			}

			// Returning true makes the page call RaisePostDataChangedEvent on every postback; the
			// flags decide which events fire.
			return true;
		}

		public virtual void RaisePostDataChangedEvent() {
			if(raiseChangeEvent) {
				// The event argument's item is null in multiple mode or when no valid index is
				// selected.
				ComboBoxItem selectedItem = null;
				if(this.SelectionMode == System.Web.UI.WebControls.ListSelectionMode.Single && SelectedIndex != -1 && Items.Count > SelectedIndex)
					selectedItem = Items[SelectedIndex];
				ComboBoxItemEventArgs ev = new ComboBoxItemEventArgs(selectedItem);
				OnSelectedIndexChanged(ev);
			}
			if(raiseTextChangedEvent) {
				OnTextChanged(new System.EventArgs());
			}
		}

		public void RaisePostBackEvent(string eventArgument) {
		}

		void System.Web.UI.ICallbackEventHandler.RaiseCallbackEvent(string eventArgument) {
			RaiseCallbackEvent(eventArgument);
		}

		/// <summary>
		/// The argument is JSON posted by the client. LoadingItems handlers fill Items, and
		/// controls bound through DataSourceID rebind through PerformSelect instead.
		/// </summary>
		protected virtual void RaiseCallbackEvent(string eventArgument) {
			JavaScriptSerializer js = new JavaScriptSerializer();
			callbackEventArgument = js.Deserialize<ComboBoxLoadingItemsEventArgs>(eventArgument);
			OnLoadingItems(callbackEventArgument);

			if(this.IsBoundUsingDataSourceID)
				this.PerformSelect();
		}

		string System.Web.UI.ICallbackEventHandler.GetCallbackResult() {
			return GetCallbackResult();
		}

		protected virtual string GetCallbackResult() {
			// The result is a div of rendered items, an optional div with the footer bound to the
			// request's counts, and a div with the request arguments serialized back, followed by
			// "|".
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			System.IO.StringWriter strWriter = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
			System.Web.UI.HtmlTextWriter htw = new System.Web.UI.HtmlTextWriter(strWriter);
			Obout.Interface.OboutHtmlTextWriter writer = new Obout.Interface.OboutHtmlTextWriter(htw, "");

			writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
			if(displayHtmlMarkup) {
				foreach(ComboBoxItem item in Items) {
					// The owner is set before rendering so that each item renders against this
					// combo box.
					item._owner = this;
					item.RenderToWriter(writer);
				}
			}
			writer.RenderEndTag();
			
			if(FooterTemplate != null) {
				writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
				Obout.Interface.OboutDiv footerContentContainer = new Obout.Interface.OboutDiv();
				InstantiateFooterTemplate(footerContentContainer, callbackEventArgument.ItemsLoadedCount, callbackEventArgument.ItemsCount);
				BindFooterTemplateContainer(callbackEventArgument.ItemsLoadedCount, callbackEventArgument.ItemsCount);
				footerContentContainer.RenderControl(writer);
				writer.RenderEndTag();
			}

			{
				JavaScriptSerializer js = new JavaScriptSerializer();
				writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
				writer.Write(js.Serialize(callbackEventArgument));
				writer.RenderEndTag();
			}

			result.Append(strWriter.ToString());
			result.Append("|");
			
			return result.ToString();
		}

		public override void Focus() {
			// Does not focus anything on the server; it sets Focused, which is passed to the
			// client constructor.
			Focused = true;
		}

		private void CheckExpiration() {
			if(this.Items.Count > 50) {
				limitForStandardVersionExceeded = true;
			}
			if(limitForStandardVersionExceeded) {
				System.DateTime expiration = Timestamp.BuildAt.AddMonths(6);//compiled date plus 6 months

				if(System.DateTime.Compare(System.DateTime.Now, new System.DateTime(expiration.Year, expiration.Month, expiration.Day)) >= 0) {
					displayHtmlMarkup = false;
				}
			}
		}

		private System.Web.UI.WebControls.Literal CreateExpirationMessage() {
			System.Web.UI.WebControls.Literal literal = new System.Web.UI.WebControls.Literal();

			literal.Text = "<div id=\"ob_" + this.UniqueID + "TrialDiv" + "\" style=\"position:relative; top:0px; left:0px; border:1px solid gray; background-color:white; padding:5px; color:gray; font:11px Verdana; text-align:center;" + "width:" + this.Width + "\">";
			literal.Text += "<b>obout ComboBox</b><br /><br />Data limit is exceeded.<br />Please reduce size of data or<br />compare vs <a href=\"http://www.vendor.example/inc/ultimate.aspx\">Ultimate version here</a>";
			literal.Text += "</div>";

			return literal;
		}
		#region IOboutControl
		System.Collections.Hashtable Obout.Interface.Interfaces.IOboutControl.AvailableClientIds {
			get { 
				return availableClientIds;
			}
		}
		
		System.Collections.Generic.List<System.Web.UI.HtmlControls.HtmlLink> Obout.Interface.Interfaces.IOboutControl.HtmlLinksAddedToHead {
			get {
				if(htmlLinksAddedToHead == null)
					htmlLinksAddedToHead = new System.Collections.Generic.List<System.Web.UI.HtmlControls.HtmlLink>();
				return htmlLinksAddedToHead;
			}
		}

		string Obout.Interface.Interfaces.IOboutControl.LinkToEmbeddedStyleSheet {
			get { return "Obout.ComboBox.resources.styles.black_glass.style.css"; }
		}

		bool Obout.Interface.Interfaces.IOboutControl.StyleSheetReferenceAdded {
			get {
				// The flag lives in HttpContext.Items, so it is shared by every combo box in the
				// same request and resets with each request.
				return System.Web.HttpContext.Current.Items.Contains("ralteNo_StyleSheetAdded");
			}
			set {
				if(value)
					System.Web.HttpContext.Current.Items.Add("ralteNo_StyleSheetAdded", true);
				else
					System.Web.HttpContext.Current.Items.Remove("ralteNo_StyleSheetAdded");
			}
		}
		
		bool Obout.Interface.Interfaces.IOboutControl.IsDesignTimeRender {
			get { return this.DesignMode; }
		}
		
		Obout.Interface.OboutDiv Obout.Interface.Interfaces.IOboutControl.Container {
			get { return mainContainer; }
		}

		System.Web.UI.WebControls.Literal Obout.Interface.Interfaces.IOboutControl.ScriptContainerContent {
			get { return scriptContainerContent; }
			set { scriptContainerContent = value; }
		}

		Obout.Interface.ScriptManagerHelper Obout.Interface.Interfaces.IOboutControl.ScriptManager {
			get { return this.scriptManager; }
			set { this.scriptManager = value; }
		}

		bool Obout.Interface.Interfaces.IOboutControl.HasChildControlsCreated {
			get { return ChildControlsCreated; }
		}

		void Obout.Interface.Interfaces.IOboutControl.ForceCreateChildControls() {
			CreateChildControls();
		}
		#endregion

		protected static readonly object ItemCreatedKey = new object();
		/// <summary>
		/// Handlers are kept in the Events list under static keys; each On method fetches the
		/// delegate and invokes it only when one is registered.
		/// </summary>
		internal virtual void OnItemCreated(ComboBoxItemEventArgs e) {
			ComboBoxItemCreatedEventHandler handler = this.Events[ItemCreatedKey] as ComboBoxItemCreatedEventHandler;
			if(handler != null) {
				handler(this, e);
			}
		}
		public virtual event ComboBoxItemCreatedEventHandler ItemCreated {
			add { this.Events.AddHandler(ComboBox.ItemCreatedKey, value); }
			remove { this.Events.RemoveHandler(ComboBox.ItemCreatedKey, value); }
		}

		protected static readonly object ItemDataBoundKey = new object();
		internal virtual void OnItemDataBound(ComboBoxItemEventArgs e) {
			ComboBoxItemDataBoundEventHandler handler = this.Events[ItemDataBoundKey] as ComboBoxItemDataBoundEventHandler;
			if(handler != null) {
				handler(this, e);
			}
		}
		public virtual event ComboBoxItemDataBoundEventHandler ItemDataBound {
			add { this.Events.AddHandler(ComboBox.ItemDataBoundKey, value); }
			remove { this.Events.RemoveHandler(ComboBox.ItemDataBoundKey, value); }
		}

		protected static readonly object LoadingItemsKey = new object();
		internal virtual void OnLoadingItems(ComboBoxLoadingItemsEventArgs e) {
			ComboBoxLoadingItemsEventHandler handler = this.Events[LoadingItemsKey] as ComboBoxLoadingItemsEventHandler;
			if(handler != null) {
				handler(this, e);
			}
		}
		public virtual event ComboBoxLoadingItemsEventHandler LoadingItems {
			add { this.Events.AddHandler(ComboBox.LoadingItemsKey, value); }
			remove { this.Events.RemoveHandler(ComboBox.LoadingItemsKey, value); }
		}

		protected static readonly object SelectedIndexChangedKey = new object();
		internal virtual void OnSelectedIndexChanged(ComboBoxItemEventArgs e) {
			ComboBoxSelectedIndexChangedEventHandler handler = this.Events[SelectedIndexChangedKey] as ComboBoxSelectedIndexChangedEventHandler;
			if(handler != null) {
				handler(this, e);
			}
		}
		public virtual event ComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged {
			add { this.Events.AddHandler(SelectedIndexChangedKey, value); }
			remove { this.Events.RemoveHandler(SelectedIndexChangedKey, value); }
		}

		protected static readonly object TextChangedKey = new object();
		internal virtual void OnTextChanged(System.EventArgs e) {
			System.EventHandler handler = this.Events[TextChangedKey] as System.EventHandler;
			if(handler != null) {
				handler(this, e);
			}
		}
		public virtual event System.EventHandler TextChanged {
			add { this.Events.AddHandler(TextChangedKey, value); }
			remove { this.Events.RemoveHandler(TextChangedKey, value); }
		}
	}
}
