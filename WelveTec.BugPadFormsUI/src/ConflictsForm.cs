/*
 * Lists the work items and deletions that synchronization rejected because they had been changed
 * in both data stores. ShowConflicts fills the list and shows the form itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	public class ConflictsForm : Form
	{
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.ListBox conflictsListBox;
		private System.Windows.Forms.Button closeButton;

		// constructors ........................................................

		public ConflictsForm()
		{
			InitializeComponent();
			FormShader.Instance.Register(this);
			closeButton.Click += new EventHandler(closeButton_Click);
		}

		// public and protected methods ........................................

		/// <summary>
		/// Lists each conflicting work item by its number and description, read from the active
		/// store, and an id with no work item behind it (a deletion) by the id; then shows the form.
		/// </summary>
		/// <param name="conflicts">Ids of the conflicting items.</param>
		public void ShowConflicts(IList conflicts)
		{
			conflictsListBox.Items.Clear();
			foreach (object id in conflicts)
			{
				BugPadDataSchema.WorkItemDataTable workItem = LocalDataProvider.Instance.GetWorkItem((Guid)id).WorkItem;
				conflictsListBox.Items.Add(workItem.Count > 0 ? workItem[0].WorkItemNo + " - " + workItem[0].Description : id);
			}
			Show();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.conflictsListBox = new System.Windows.Forms.ListBox();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// messageLabel
			//
			this.messageLabel.BackColor = System.Drawing.Color.Transparent;
			this.messageLabel.Location = new System.Drawing.Point(12, 9);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(336, 30);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.Text = "These items were changed in both data stores and were not synchronized:";
			//
			// conflictsListBox
			//
			this.conflictsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.conflictsListBox.Location = new System.Drawing.Point(12, 42);
			this.conflictsListBox.Name = "conflictsListBox";
			this.conflictsListBox.Size = new System.Drawing.Size(336, 160);
			this.conflictsListBox.TabIndex = 1;
			//
			// closeButton
			//
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButton.Location = new System.Drawing.Point(260, 212);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(88, 24);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			//
			// ConflictsForm
			//
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(360, 246);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.conflictsListBox);
			this.Controls.Add(this.closeButton);
			this.Name = "ConflictsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Synchronization Conflicts";
			this.ResumeLayout(false);
		}

		#endregion

		#region Event handlers

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion
	}
}
