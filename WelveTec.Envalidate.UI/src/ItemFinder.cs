using WelveTec.Envalidate;
using System;
using System.Collections;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ItemFinder.
	/// </summary>
	public class ItemFinder : Visitor
	{
		private Type _type;
		private IList _list;

		/// <summary>
		/// Initializes a new instance of the <see cref="ItemFinder"/> class.
		/// </summary>
		public ItemFinder()
		{
		}

		/// <summary>
		/// Handles the Visit event of the child objects.
		/// </summary>
		/// <param name="e">A <see cref="VisitEventArgs">VisitEventArgs</see> that contains the event data.</param>
		protected override void OnVisit(VisitEventArgs e)
		{
			// Only an exact type match is collected; subclasses of the requested type are skipped.
			if (e.VisitedItem.GetType() == _type)
			{
				_list.Add(e.VisitedItem);
			}
			base.OnVisit (e);
		}

		/// <summary>
		/// Finds the items.
		/// </summary>
		/// <param name="graphToSearch">The graph to search.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public ICollection FindItems(object graphToSearch, Type type)
		{
			// State is reset on every call, so an instance can be reused but must not run two
			// searches at once.
			_type = type;
			_list = new ArrayList();
			Execute(graphToSearch);
			return _list;
		}
	}
}
