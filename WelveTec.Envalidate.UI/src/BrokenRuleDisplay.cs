/*
 * Shows validation failures next to the form controls bound to the data they concern.
 * BuildPropertyLinks, or direct edits through PropertyLinks, map each binding member path to a
 * control. DisplayBrokenRules then clears earlier errors and gives each broken rule's message to
 * the controls whose paths occur in the rule's condition.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using WelveTec.Envalidate;

namespace WelveTec.Envalidate.UI
{
	public class BrokenRuleDisplay : ErrorProvider
	{
		private IDictionary<string, Control> _propertyLinks = new Dictionary<string,Control>();
		private ArrayList controlsInUse = new ArrayList();
		
		
		public BrokenRuleDisplay()
		{
		}

		
		public BrokenRuleDisplay(ContainerControl parentControl)
			: base(parentControl)
		{
		}

		public void DisplayBrokenRules(IList brokenRules)
		{
			// Errors from the previous call are cleared first, so only the current broken rules
			// remain marked.
			foreach(Control adapter in controlsInUse)
			{
				SetError(adapter, string.Empty);
			}
			controlsInUse.Clear();
			foreach (ValidationRule rule in brokenRules)
			{
				string message = rule.Name + ": " +  rule.MessageText;
				ItemFinder finder = new ItemFinder();
				ICollection dataList = finder.FindItems(rule.ValidCondition, typeof(DataValue));
				foreach (DataValue value in dataList)
				{
					Control control;
					// Values without a path, or whose path was never linked, get no error icon.
					if (value.Path == null || !_propertyLinks.TryGetValue(value.Path, out control))
						control = null;
					// A control gets only the first broken rule that reaches it, so later rules
					// never overwrite that message.
					if (control != null && !controlsInUse.Contains(control))
					{
						SetError(control, message);
						controlsInUse.Add(control);
					}						
				}
			}
		}
		
		public IDictionary<string, Control> PropertyLinks
		{
			get {return _propertyLinks;}
		}

		public void BuildPropertyLinks(Control parent)
		{
			// Only direct children are scanned, and each is linked by the data member it is bound
			// to; a later binding to the same data member overwrites an earlier one.
			foreach (Control control in parent.Controls)
			{
				foreach (Binding binding in control.DataBindings)
				{
					_propertyLinks[binding.BindingMemberInfo.BindingMember] = binding.Control;
				}
			}
		}
	}
}
