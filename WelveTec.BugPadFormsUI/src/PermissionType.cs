namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Types of permissions a user can have.
    /// </summary>
    public enum PermissionType
    {
        /// <summary>
        /// Permission to edit public search folders.
        /// </summary>
        PublicSearchFolderEdit,

        /// <summary>
        /// Permission to delete public search folders.
        /// </summary>
        PublicSearchFolderDelete,

        /// <summary>
        /// Permission to edit folders.
        /// </summary>
        FolderEdit,

        /// <summary>
        /// Permission to delete folders.
        /// </summary>
        FolderDelete,

        /// <summary>
        /// Permission to view work items.
        /// </summary>
        WorkItemView,

        /// <summary>
        /// Permission to edit work items.
        /// </summary>
        WorkItemEdit,

        /// <summary>
        /// Permission to delete work items.
        /// </summary>
        WorkItemDelete
    }
}
