using System;
using System.Collections;
using System.Reflection;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Data of one visit: the node reached.
	/// </summary>
	public class VisitEventArgs : EventArgs
	{
		private object _visitedItem;

		/// <summary>
		/// Creates the data for a visit of the given node.
		/// </summary>
		public VisitEventArgs(object visitedItem)
		{
			_visitedItem = visitedItem;
		}

		/// <summary>
		/// Gets the node reached.
		/// </summary>
		public object VisitedItem
		{
			get { return _visitedItem; }
		}
	}

	/// <summary>
	/// Walks a rule tree depth first and calls OnVisit for the root and every node below it
	/// (conditions, values, parameters, rules, rule sets), each once.
	/// </summary>
	public class Visitor
	{
		private ArrayList _visited;

		/// <summary>
		/// Creates a visitor.
		/// </summary>
		public Visitor()
		{
		}

		/// <summary>
		/// Called for every node reached.
		/// </summary>
		protected virtual void OnVisit(VisitEventArgs e)
		{
		}

		/// <summary>
		/// Walks the graph.
		/// </summary>
		public void Execute(object graph)
		{
			_visited = new ArrayList();
			Visit(graph);
		}

		private void Visit(object node)
		{
			if (node == null)
			{
				return;
			}
			foreach (object seen in _visited)
			{
				if (object.ReferenceEquals(seen, node))
				{
					return;
				}
			}
			_visited.Add(node);
			OnVisit(new VisitEventArgs(node));
			foreach (PropertyInfo property in ModelHelper.GetContentProperties(node.GetType()))
			{
				object child = property.GetValue(node, null);
				if (ModelHelper.IsNode(child))
				{
					Visit(child);
				}
				else if (child is IList)
				{
					foreach (object item in (IList)child)
					{
						if (ModelHelper.IsNode(item))
						{
							Visit(item);
						}
					}
				}
			}
		}
	}
}
