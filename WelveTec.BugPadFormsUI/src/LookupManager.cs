/*
 * Keeps process-wide, in-memory copies of lookup tables and user and role data fetched from
 * LocalDataProvider, and answers permission checks against them. LookupManager holds a working
 * DataSet and a snapshot taken at load or last save. Edits go to the working set, SaveLookups
 * pushes only its changed rows and re-snapshots, and DiscardChanges restores from the snapshot.
 * LoadLookups must run before any other lookup call, since all of them read the working set.
 * UserInfo maps a PermissionType to a role check, and lets the Administrators role, db_owner, and
 * local-file or offline modes pass every check.
 */
using System;
using System.Data;
using WelveTec.Utilities;

namespace WelveTec.BugPadFormsUI {
    public abstract class LookupManager {
        /// <summary>
        /// Names of the lookup tables in the DataSet, passed as lookupName.
        /// </summary>
        public const string Type = "WorkItemType";
        public const string Status = "WorkItemStatus";
        public const string Severity = "WorkItemSeverity";
        public const string AssignedTo = "WorkItemAssignedTo";

        /// <summary>
        /// All reads and edits use this working copy.
        /// </summary>
        private static DataSet _lookups;
        /// <summary>
        /// Snapshot of the last load or save, which DiscardChanges restores from.
        /// </summary>
        private static DataSet _savedLookups;

        public static void LoadLookups() { 
            _lookups = LocalDataProvider.Instance.GetLookups();

            // Copy duplicates schema and data, so later edits to _lookups leave the snapshot
            // untouched.
            _savedLookups = _lookups.Copy();
        }

        public static void SaveLookups() {
            //If some data in the lookups has changed since it was
            //last saved, save those changes to the database.
            if (_lookups.HasChanges()) {
                // GetChanges passes only added, modified and deleted rows, not the whole set.
                LocalDataProvider.Instance.SaveLookups(_lookups.GetChanges());
                // Resets row states so HasChanges is false until the next edit; it must come
                // before the Copy so the new snapshot carries no pending changes.
                _lookups.AcceptChanges();
                _savedLookups = _lookups.Copy();
            }
        }

        public static void DiscardChanges() {
            // Copies rather than assigning the snapshot, so repeated discards still start from the
            // saved state; tables obtained earlier from GetLookupTable still belong to the
            // replaced set.
            _lookups = _savedLookups.Copy();
        }

        public static string GetLookupValue(Guid key,string lookupName) {
            DataTable recordTable = _lookups.Tables[lookupName];
            // Rows.Find searches by the table's primary key, and column 1 holds the display value;
            // an unknown key gives string.Empty.
            DataRow lookupRecord = recordTable.Rows.Find(key);
            if (lookupRecord != null) {
                return (string) lookupRecord[1];
            } else {
                return string.Empty;
            }
        }

        public static Guid GetLookupKey(string value,string lookupName) {
            DataTable recordTable = _lookups.Tables[lookupName];
            // Linear scan comparing column 1 exactly; if values repeat the first matching row
            // wins, and no match gives Guid.Empty.
            foreach (DataRow lookupRecord in recordTable.Rows) {
                if ((string) lookupRecord[1] == value) {
                    return (Guid) lookupRecord[0];
                }
            }

            return Guid.Empty;
        }

        public static void SetLookupValue(Guid key,string lookupName,string value) {
            // A null value leaves the table unchanged.
            if (value == null) {
                return;
            }

            DataTable recordTable = _lookups.Tables[lookupName];
            DataRow lookupRecord = recordTable.Rows.Find(key);
            // An unknown key adds a new row, marked Added so the next SaveLookups sends it; a
            // known key updates column 1 in place.
            if (lookupRecord == null) {
                lookupRecord = recordTable.NewRow();
                lookupRecord[0] = key;
                lookupRecord[1] = value;
                recordTable.Rows.Add(lookupRecord);
            } else {
                lookupRecord[1] = value;
            }
        }

        public static void SetLookupIndex(Guid key,string lookupName,int index) { 
            DataTable recordTable = _lookups.Tables[lookupName];
            DataRow lookupRecord = recordTable.Rows.Find(key);
            // Writes the ItemIndex column of the row with this key.
            lookupRecord["ItemIndex"] = index;            
        }

        public static DataTable GetLookupTable(string lookupName) {
            // Returns the live table of the working set, so edits made through it are tracked for
            // SaveLookups.
            return _lookups.Tables[lookupName];
        }
    }



    public class UserInfo {
        public const string AdministratorsRole = "Administrators";
        public const string FolderEditorsRole = "FolderEditors";
        public const string FolderRemoversRole = "FolderRemovers";
        public const string PublicSearchFolderEditorsRole = "PublicSearchFolderEditors";
        public const string PublicSearchFolderRemoversRole = "PublicSearchFolderRemovers";
        public const string WorkItemEditorsRole = "WorkItemEditors";
        public const string WorkItemRemoversRole = "WorkItemRemovers";
        public const string ReadOnlyUsersRole = "ReadOnlyUsers";

        /// <summary>
        /// Full stored name, possibly with a domain prefix before a backslash.
        /// </summary>
        private static string _currentUser;
        private static DataSet _userData;

        internal UserInfo() {
        }

        public static string CurrentUser {
            get {
                if (Preferences.Instance.IncludeDomainInUserNames) {
                    return _currentUser;
                } else {
                    // Keeps the part after the last backslash, so "DOMAIN\name" gives "name"; a
                    // name without a backslash is returned whole.
                    string[] nameParts = _currentUser.Split(new char[] { '\\' });
                    return nameParts[nameParts.Length - 1];
                }
            }
            set {
                _currentUser = value;
            }
        }

        public static void LoadUserData() {
            // In local-file or offline mode nothing is fetched and _userData keeps any earlier
            // value.
            if (LocalDataProvider.Instance.LocalDataFile || LocalDataProvider.Instance.Offline) {
                return;
            }

            _userData = LocalDataProvider.Instance.GetUsersAndRoles();
        }

        public static DataTable Users {
            // Both properties read from the DataSet filled by LoadUserData.
            get { return _userData.Tables["User"]; }
        }

        public static DataTable Roles {
            get { return _userData.Tables["Role"]; }
        }

        public static bool UserIsInRole(string roleName) {
            // Local-file and offline modes grant every role, and db_owner members pass any role
            // check too.
            if (LocalDataProvider.Instance.LocalDataFile || LocalDataProvider.Instance.Offline) {
                return true;
            }

            if (LocalDataProvider.Instance.UserIsInRole("db_owner")) {
                return true;
            }

            return LocalDataProvider.Instance.UserIsInRole(roleName);
        }

        public static bool UsersAreEqual(string userName1,string userName2) {
            if (userName1 == userName2) {
                return true;
            }

            // Equal strings, including two nulls, were matched above, so a single null never
            // equals a name.
            if (userName1 == null || userName2 == null) {
                return false;
            }

            string[] nameParts1 = userName1.Split(new char[] { '\\' });
            string[] nameParts2 = userName2.Split(new char[] { '\\' });
            if (nameParts1.Length == nameParts2.Length) {
                return false;
            }

            // Compares only the part after the last backslash of each name.
            return (nameParts1[nameParts1.Length - 1] == nameParts2[nameParts2.Length - 1]);
        }
        internal static bool CheckPermissionWithMessage(PermissionType permission,System.Windows.Forms.Form form) {
            // Throws before any check, so a null form never reaches the message box.
            if (form == null) throw new ArgumentNullException("form");

            bool ok = CheckPermission(permission);
            if (!ok) {
                // Shows the denial modally over the given form, with right-to-left options taken
                // from it.
                System.Windows.Forms.MessageBox.Show(
                    form,
					PermissionCheckFailed,
					"Bug Pad", 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Hand, 
					System.Windows.Forms.MessageBoxDefaultButton.Button1, 
					Helpers.GetRightToLeftOptions(form)
					);
            }
            return ok;
        }

        internal static bool CheckPermission(PermissionType permission) { 
			// Administrators pass every permission before the switch is reached.
			if (UserInfo.UserIsInRole(AdministratorsRole)) {
				return true;
			}

			switch (permission) {
				case PermissionType.WorkItemView:
					// Viewing needs the db_datareader role rather than one of the named roles.
					return UserIsInRole("db_datareader");
				case PermissionType.PublicSearchFolderEdit:
					return UserInfo.UserIsInRole(UserInfo.PublicSearchFolderEditorsRole);
				case PermissionType.PublicSearchFolderDelete:
					return UserInfo.UserIsInRole(UserInfo.PublicSearchFolderRemoversRole);
				case PermissionType.FolderEdit:
					return UserInfo.UserIsInRole(UserInfo.FolderEditorsRole);
				case PermissionType.FolderDelete:
					return UserInfo.UserIsInRole(UserInfo.FolderRemoversRole);
				case PermissionType.WorkItemEdit:
					return UserInfo.UserIsInRole(UserInfo.WorkItemEditorsRole);
				case PermissionType.WorkItemDelete:
					return UserInfo.UserIsInRole(UserInfo.WorkItemRemoversRole);
				default:
					// Any permission not listed is denied.
					return false;
			}
        }

        /// <summary>
        /// Text of the denial message shown by CheckPermissionWithMessage.
        /// </summary>
        internal const string PermissionCheckFailed = "You do not have permission to perform that action.";
    }
}
