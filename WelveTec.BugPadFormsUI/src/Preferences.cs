using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using WelveTec.BugPadFormsUI;
using WelveTec.Envalidate;
using WelveTec.Envalidate.UI;

using XmlSerializer = WelveTec.Utilities.XmlSerializer;

namespace WelveTec.BugPadFormsUI
{
	// Summary:
	//		This class is used to persist user preference information such as
	//		last file opened and view settings.
	//
	public class Preferences
	{
		#region public
		// Everyone can read the preferences
		public static Preferences Instance
		{ 
			get 
			{
				// Create a new instance if no instance already exists
				if(_instance == null) 
				{
					LoadLocalPreferences();
				}

				return _instance;
			}
		}

		// Summary:
		//		Lets the caller decide if we are to use a SQL Server
		//		database or a file based SQL Server Compact Edition
		//		as a data store.
		// Parameters:
		//		value:	True, if we are to use a file based data store;
		//				False otherwise
		public bool LocalDataFile
		{
			get { return _localDataFile; }
			set { _localDataFile = value; }
		}

		// Summary:
		//		Lets the caller decide if the login to the database uses
		//		SQL server or Windows Integrated security to login.
		// Parameters:
		//		value:	True if to use Windows security; False if we're to use
		//				SQL server security database login credentials
		public bool WindowsIntegratedLogin
		{
			get { return _windowsIntegratedLogin; }
			set { _windowsIntegratedLogin = value; }
		}

		// Summary:
		//		Lets the caller determine the database to use to store BugPad data
		// Parameters:
		//		value:	The name of the database BugPad is to use.
		public string DatabaseName
		{
			get { return _dataBaseName; }
			set { _dataBaseName = value; }
		}

		// Summary:
		//		Lets the caller decide which SQL server is home to the
		//		BugPad database
		// Parameters:
		//		value:	Name of the server instance where the BugPad database is located
		public string DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}

        // Summary:
        //      Lets the caller decide which server URL to use to reach BugPad
        //      tables
        public string ServerUrl
        {
            get { return _serverUrl; }
            set { _serverUrl = value; }
        }

		// Summary:
		//		Signifies where the last manual synchronization file export was saved
		public string LastExportSynchFileName
		{
			get { return _lastExportSynchFileName; }
			set { _lastExportSynchFileName = value; }
		}

		// Summary:
		//		Signifies where the last manual synchronization file import was from
		public string LastImportSynchFileName
		{
			get { return _lastImportSynchFileName; }
			set { _lastImportSynchFileName = value; }
		}

		// Summary:
		//		Gets or sets when the last time we performed a manual export of synchronizable data
		public DateTime LastSynchFileExport
		{
			get { return _lastSynchFileExport; }
			set { _lastSynchFileExport = value; }
		}
		
		// Summary:
		//		Get the list of database files recently opened by the user
		public IList RecentLocalFiles
		{
			get { return _recentFiles; }
		}

		// Summary:
		//		Gets or sets the last known screen location
		//		of the main BugPad window
		public Point MainScreenLocation
		{
			get { return _mainScreenLocation; }
			set { _mainScreenLocation = value; }
		}

		// Summary:
		//		Gets or sets the last known size of
		//		the main BugPad window on screen
		public Size MainScreenSize
		{
			get { return _mainScreenSize; }
			set { _mainScreenSize = value; }
		}

		// Summary:
		//		Gets or sets the height the summary
		//		text box on the main BugPad screen
		public int SummaryHeight
		{
			get { return _summaryHeight; }
			set { _summaryHeight = value; }
		}

		// Summary:
		//		Gets or sets the height of the
		//		condition text box on the main
		//		BugPad screen
		public int ConditionHeight
		{
			get { return _conditionHeight; }
			set { _conditionHeight = value; }
		}

		// Summary:
		//		Gets or sets the width of the tree view
		//		on the main BugPad screen
		public int TreeViewWidth
		{
			get { return _treeViewWidth; }
			set { _treeViewWidth = value; }
		}

		// Summary:
		//		Gets or sets the last known
		//		size of the Detail screen
		public Size DetailScreenSize
		{
			get { return _detailScreenSize; }
			set { _detailScreenSize = value; }
		}

		// Summary:
		//		Gets or sets the height of the
		//		note text boxes on BugPad's note
		//		tabs
		public int NotesHeight
		{
			get { return _notesHeight; }
			set { _notesHeight = value; }
		}

		// Summary:
		//		Gets or sets the policy to use to automatically
		//		synchronize data with a master database.
		public int AutoSynchPolicy
		{
			get { return _autoSynchPolicy; }
			set { _autoSynchPolicy = value; }
		}

		// Summary:
		//		Gets the data stores where data is collected and must
		//		eventually be syncrhonized.
		public IDictionary LocalDataStores
		{
			get 
			{
				if(_localDataStores == null)
				{
					// The true argument makes the store keys case-insensitive.
					_localDataStores = new HybridDictionary(true);
				}

				return _localDataStores;
			}
		}

		// Summary:
		//		Gets the list of columns to display in the
		//		BugPad results pane
		// Outputs:
		//		Returns an IList of ViewColumn
		public IList ViewColumns
		{
			get
			{
				if(_viewColumns == null)
				{
					// The default view columns
					_viewColumns = new ArrayList(5);
					_viewColumns.Add(ViewColumn.WorkItem);
					_viewColumns.Add(ViewColumn.Description);
					_viewColumns.Add(ViewColumn.Type);
					_viewColumns.Add(ViewColumn.Status);
					_viewColumns.Add(ViewColumn.AssignedTo);
				}

				return _viewColumns;
			}
		}
		
		// Summary:
		//		Lets callers reset the current list of
		//		columns displayed in the BugPad results
		//		pane
		public void ResetViewColumns()
		{
			// After a reset, the next read of either list rebuilds the defaults.
			_viewColumns = null;
			_columnWidths = null;
		}

		// Summary:
		//		Gets the list of column widths of the columns to display
		//		in the BugPad results pane
		// Outputs:
		//		Returns an IList of Int32
		public IList ColumnWidths
		{
			get
			{
				if(_columnWidths == null)
				{
					// Load the default view column widths
					_columnWidths = new ArrayList(5);
					_columnWidths.Add(WorkItemColumnWidth);
					_columnWidths.Add(DescriptionColumnWidth);
					_columnWidths.Add(TypeColumnWidth);
					_columnWidths.Add(StatusColumnWidth);
					_columnWidths.Add(AssignedToColumnWidth);
				}

				return _columnWidths;
			}
		}

		// Summary:
		//		Gets or sets if user names are going to render with
		//		domain information
		// Parameters:
		//		value:	True, if the display usernames will include domain info; 
		//				False otherwise
		[XmlIgnore]
		public bool IncludeDomainInUserNames
		{
			get
			{
				// This value, and every other [XmlIgnore] property, lives in the shared database
				// preference table rather than the local XML file. It is only written to the
				// database by SaveSystemPreferences. Boolean.Parse accepts "True" or "false" in
				// any case; any other stored text throws.
				return Boolean.Parse(GetPreference(IncludeDomainInUserNamesToken, "False"));
			}
			set
			{
				SetPreference(IncludeDomainInUserNamesToken, value.ToString());
			}
		}

		// Summary:
		//		Gets or sets the max attachment size in KB that can be
		//		attached to a BugPad item
		// Parameters:
		//		value:	The max attachment size in KB allowed when attaching
		//				documents to BugPad items.
		[XmlIgnore]
		public int MaxAttachmentSize
		{
			get
			{
				// The stored value is in KB, with a default of "10000". Int32.Parse throws if the
				// stored text is not a plain integer.
				return Int32.Parse(GetPreference(MaxAttachmentSizeToken, DefaultMaxAttachmentSize));
			}
			set
			{
				SetPreference(MaxAttachmentSizeToken, value.ToString());
			}
		}

		// Summary:
		//		Gets or sets the type of database type
		// Parameters:
		//		value:	The attribute Master or Local, refers whether the database
		//				is MASTER.
		[XmlIgnore]
		public string DatabaseType
		{
			get
			{
				return GetPreference(DatabaseTypeToken,DefaultDatabaseType);
			}
			set
			{
				SetPreference(DatabaseTypeToken,value);
			}
		}
		// Summary
		//		Gets or sets the master datasource
		// Parameters:
		//		value:	The datasource name of the Master database
		[XmlIgnore]
		public string MasterDataSource
		{
			get
			{
				return GetPreference(MasterDataSourceToken,"");
			}
			set
			{
				SetPreference(MasterDataSourceToken,value);
			}
		}

		// Summary:
		//		Gets or sets the master database name
		// Parameters:
		//		value:	The database name of the Master database
		[XmlIgnore]
		public string MasterDatabaseName
		{
			get
			{
				return GetPreference(MasterDatabaseNameToken,"");
			}
			set
			{
				SetPreference(MasterDatabaseNameToken,value);
			}
		}

		// Summary:
		//		Gets or sets the last time we synchronized this database
		//		with the master database
		[XmlIgnore]
		public DateTime LastSynchLocal
		{
			get
			{
				// DateFormat keeps only minutes, so seconds are lost on a round trip. For example,
				// 10:15:42 is read back as 10:15:00. When the value is unset, DateTime.MinValue is
				// stored and read back as 0001-01-01 00:00.
				return DateTime.Parse(
					GetPreference(LastSynchLocalToken,DateTime.MinValue.ToString(DateFormat)));
			}
			set
			{
				SetPreference(LastSynchLocalToken,value.ToString(DateFormat));
			}
		}

		// Summary:
		//		Gets or sets the last time we updated the master database
		//		from this local database
		[XmlIgnore]
		public DateTime LastUpdateMaster
		{
			get
			{
				return DateTime.Parse(
					GetPreference(LastUpdateMasterToken,DateTime.MinValue.ToString(DateFormat)));
			}
			set
			{
				SetPreference(LastUpdateMasterToken,value.ToString(DateFormat));
			}
		}
		// Summary:
		//		Gets or sets the default icon color
		[XmlIgnore]
		public int DefaultIconColor
		{
			get
			{
				return Convert.ToInt32(GetPreference(DefaultIconColorToken, "0"));
			}
			set
			{
				SetPreference(DefaultIconColorToken, value.ToString());
			}
		}

		// Summary:
		//		Gets or sets whether Work Item data is locked against editing
		// Parameters:
		//		value:	True if Work Item data is not editable; False otherwise
		[XmlIgnore]
		public bool WorkItemNoEditable
		{
			get
			{
				return Convert.ToBoolean(GetPreference(WorkItemNoEditableToken, "false"));
			}
			set
			{
				SetPreference(WorkItemNoEditableToken, value.ToString());
			}
		}

		// Summary:
		//	Gets or sets the latest version of BugPad available
		[XmlIgnore]
		public string LatestVersion
		{
			get
			{
				return GetPreference(LatestVersionToken,"");
			}
			set
			{
				SetPreference(LatestVersionToken,value.ToString());
			}

		}

		// Summary:
		//		Gets or sets the data rules
		// Parameters:
		//		value:	The data rules settings.
		[XmlIgnore]
		public RuleSet DataRules
		{
			get
			{
				// The rule set is cached after its first parse. Edits made to the cached object
				// are not stored until the setter runs, and CancelRuleChanges discards them by
				// forcing a re-read from the stored text.
				if(_rules == null)
				{
					string pref = GetPreference(DataRulesToken, "");

					// An empty stored string builds an empty RuleSet instead of going through the
					// XML parser.
					if(pref.Length == 0)
					{
						_rules = new RuleSet(pref);
					}
					else
					{
						_rules = RuleSet.FromXmlString(pref);
					}
				}

				return _rules;
			}
			set
			{
				_rules = value;
				// The setter updates both the cache and the stored XML, so a later cancel reloads
				// these new rules.
				SetPreference(DataRulesToken, value.ToXml());
			}
		}

		// Summary:
		//		Called when the caller cancels the options screen after
		//		editing the rules.
		internal void CancelRuleChanges()
		{
			_rules = null;
		}

		// Summary:
		//		Gets or sets the preferences' work item icons
		// Parameters:
		//		value:	The ilist of work item icons.
		[XmlIgnore]
		public IList WorkItemIcons
		{
			get
			{
				// This property is not cached. Each get builds or deserializes a new list, so
				// changing the returned list has no effect until it is passed back through the
				// setter.
				string defaultIconsText = GetPreference(WorkItemIconsToken, "");

				if(defaultIconsText.Length == 0)
				{
					// Create the default icons
					IList defaultIcons = new ArrayList();
					
					// By default there are seven icons, with image indexes 0 to 6.
					for(int i=0;i<7;i++)
					{
						WorkItemIcon icon = new WorkItemIcon();
						icon.ImageIndex = i;
						
						defaultIcons.Add(icon);
					}

					return defaultIcons;
				}
				else
				{
					XmlSerializer serializer = EnvalidateUIData.GetSerializer();
					// The executing assembly is appended so the serializer can resolve
					// WorkItemIcon, which is defined in this assembly. The setter does the same,
					// so that both directions use the same type names.
					serializer.DefaultAssemblyNames = 
						serializer.DefaultAssemblyNames + ";" + 
						System.Reflection.Assembly.GetExecutingAssembly().FullName;

					IList icons = (IList)serializer.Deserialize(new XmlTextReader(new StringReader(defaultIconsText)));
						
					return icons;
				}
			}
			set
			{
				XmlSerializer serializer = EnvalidateUIData.GetSerializer();
					serializer.DefaultAssemblyNames =
						serializer.DefaultAssemblyNames + ";" + 
						System.Reflection.Assembly.GetExecutingAssembly().FullName;
				
				string toPreferences = serializer.SerializeToString(value);
				
				SetPreference(WorkItemIconsToken, toPreferences);
			}
		}
		#endregion
		#region private
		//
		// Summary:
		//		Gets a preference by name
		// Inputs:
		//		Name:		The name of the property to retrieve
		//		DefaultValue:	The value to return if the preference isn't set
		// Returns:
		//		Returns the preference value; if the preference isn't set it is
		//		added with the default value, which is returned
		private string GetPreference(string name, string defaultValue)
		{
			// Get the row for this preference
			foreach(DataRow row in _preferenceData.Tables[PreferenceTable].Rows)
			{
				// The name comparison is ordinal and case-sensitive. The first matching row wins.
				if((string)row[PreferenceNameColumn] == name) 
				{
					return (string)row[PreferenceValueColumn];
				}
			}

			// If we get here, we never found the preference.  Add it
			// with the default value
			DataRow newRow = _preferenceData.Tables[PreferenceTable].NewRow();
			newRow[PreferenceIDColumn] = Guid.NewGuid();
			newRow[PreferenceNameColumn] = name;
			newRow[PreferenceValueColumn] = defaultValue;

			_preferenceData.Tables[PreferenceTable].Rows.Add(newRow);

			return defaultValue;
		}

		//
		// Summary:
		//		Sets a preference by name
		// Parameters:
		//		name:	The name of the preference to set
		//		value:	The value to store
		private void SetPreference(string name, string value)
		{
			// Writes made before LoadSystemPreferences has run are silently dropped. Reads have no
			// such guard, so the system preferences must be loaded before any [XmlIgnore] property
			// is read.
			if(_preferenceData == null)
			{
				return;
			}

			// Get the row for this preference
			foreach(DataRow row in _preferenceData.Tables[PreferenceTable].Rows)
			{
				if((string)row[PreferenceNameColumn] == name) 
				{
					row[PreferenceValueColumn] = value;

					return;
				}
			}

			// If we get here, we never found the preference.  Add it
			// with the given value
			DataRow newRow = _preferenceData.Tables[PreferenceTable].NewRow();
			newRow[PreferenceIDColumn] = Guid.NewGuid();
			newRow[PreferenceNameColumn] = name;
			newRow[PreferenceValueColumn] = value;

			_preferenceData.Tables[PreferenceTable].Rows.Add(newRow);
		}

		// Summary:
		//		Writes the preferences to the data source as data
		//		so we can restore a previous layout on a multi-user
		//		system
		public void SaveSystemPreferences()
		{
			// Save preferences to data store
			LocalDataProvider.Instance.SavePreferences(_preferenceData);
		}

		// Summary:
		//		Writes the preferences to the local preferences file as XML
		//		so users can have multiple layouts without overwriting
		//		shared settings
		public void SaveLocalPreferences()
		{
			// Save the preferences
			XmlTextWriter writer = null;
			try
			{
				// Only the non-[XmlIgnore] members of the singleton are written here: layout,
				// columns, connection and sync file settings.
				writer = new XmlTextWriter(PreferencesFilePath, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();

				XmlSerializer serializer = new XmlSerializer(false,
					System.Reflection.Assembly.GetExecutingAssembly().FullName,
					"WelveTec.Envalidate");
				serializer.Serialize(_instance, writer);
				// The writer is closed before the copy so that the file is complete and no longer
				// held open. The backup is only refreshed after a write that succeeded.
				writer.Close();

				// Save the backup
				File.Copy(PreferencesFilePath, PreferencesBackupFilePath, true);
			}
			catch(IOException)
			{
			}
			finally
			{
				// The writer is closed here only if an exception left it open, because the normal
				// path has already closed it.
				if(writer != null && writer.WriteState != WriteState.Closed)
				{
					writer.Close();
				}
			}
		}

		//
		// Summary:
		//		Loads the preferences stored in the database
		public void LoadSystemPreferences()
		{
			// This replaces the whole table. Unsaved SetPreference changes and the cached rule
			// set's source text are discarded, but _rules itself is kept until CancelRuleChanges
			// is called.
			_preferenceData = LocalDataProvider.Instance.GetPreferences();
		}
		#endregion
		#region private static
		//
		// Summary:
		//		Loads the preferences from the user's XML preferences file
		private static void LoadLocalPreferences()
		{
			// First, see if the directory exists; if not, create it
			if(!Directory.Exists(PreferencesDirectory))
			{
				// The directory is created before the existence check so that a later
				// SaveLocalPreferences has a place to write.
				Directory.CreateDirectory(PreferencesDirectory);
			}

			// See if the preferences file exists
			if(!File.Exists(PreferencesFilePath))
			{
				// On first run there is no file, so the defaults come from field initializers and
				// the lazy column lists.
				_instance = new Preferences();
				return;
			}

			// Load the preferences from the file instead
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(PreferencesFilePath);

				XmlSerializer serializer = new XmlSerializer(false,
					System.Reflection.Assembly.GetExecutingAssembly().FullName,
					"WelveTec.Envalidate");
				_instance = (Preferences)serializer.Deserialize(reader);
			}
			catch(IOException)
			{
				_instance = new Preferences();
			}
			catch(XmlException)
			{
				_instance = new Preferences();
			}
			catch(System.NullReferenceException)
			{
				_instance = new Preferences();
			}
			finally
			{
				if(reader != null)
				{
					reader.Close();
				}
			}
		}
		#endregion
		#region private
		private IList _viewColumns;
		private IList _columnWidths;
		private IDictionary _localDataStores;
		private DataSet _preferenceData;

		private Point _mainScreenLocation;
		private Size _mainScreenSize;
		private int _summaryHeight;
		private int _conditionHeight;
		private int _treeViewWidth;

		private Size _detailScreenSize;
		private int _notesHeight;

		private DateTime _lastSynchFileExport;
		private string _lastExportSynchFileName;
		private string _lastImportSynchFileName;

		private int _autoSynchPolicy;
		private RuleSet _rules = null;

		/// <summary>
		/// Until a file is loaded, the defaults are a local data file with Windows integrated
		/// login.
		/// </summary>
		private bool _windowsIntegratedLogin = true;
		private bool _localDataFile = true;
		private string _dataBaseName = "";
		private string _dataSource = "";
        private string _serverUrl = "";

		private ArrayList _recentFiles = new ArrayList();
		#endregion
		#region private static
		/// <summary>
		/// The preferences live per user under the local application data folder, in a WelveTec
		/// subfolder.
		/// </summary>
		internal static readonly string PreferencesDirectory = 
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
			Path.DirectorySeparatorChar +
			"WelveTec";
		internal static readonly string PreferencesFilePath =
		    PreferencesDirectory + Path.DirectorySeparatorChar + "BugPad.config";
		internal static readonly string PreferencesBackupFilePath =
		    PreferencesDirectory + Path.DirectorySeparatorChar + "BugPadBackup.config";
		private static Preferences _instance;
		#endregion
		#region const
		private const string DateFormat = "yyyy-MM-dd HH:mm";

		private const string PreferenceTable = "Preferences";
		private const string PreferenceIDColumn = "PreferenceID";
		private const string PreferenceNameColumn = "PreferenceName";
		private const string PreferenceValueColumn = "PreferenceValue";

		private const string IncludeDomainInUserNamesToken = "IncludeDomainInUserNames";
		private const string MaxAttachmentSizeToken = "MaxAttachmentSize";
		private const string DatabaseTypeToken = "DatabaseType";
		private const string MasterDataSourceToken = "MasterDataSource";
		private const string MasterDatabaseNameToken = "MasterDatabaseName";
		private const string LastSynchLocalToken = "LastSynchLocal";
		private const string LastUpdateMasterToken = "LastUpdateMaster";
		private const string DefaultIconColorToken = "DefaultIconColor";
		private const string WorkItemNoEditableToken = "WorkItemNoEditable";
		private const string LatestVersionToken = "LatestVersion";
		private const string DataRulesToken = "DataRules";
		private const string WorkItemIconsToken = "WorkItemIcons";

		private const string DefaultMaxAttachmentSize = "10000";
		private const string DefaultDatabaseType = "Master";

		private const int WorkItemColumnWidth = 90;
		private const int DescriptionColumnWidth = 160;
		private const int TypeColumnWidth = 60;
		private const int StatusColumnWidth = 60;
		private const int AssignedToColumnWidth = 80;
		#endregion
	}
}
