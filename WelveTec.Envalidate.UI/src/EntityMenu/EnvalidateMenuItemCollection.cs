/*
 * Stores EnvalidateMenuItem objects in a typed list built on CollectionBase. Reads cast each entry
 * back to EnvalidateMenuItem, and OnValidate rejects entries of any other type.
 */
using System;
using System.Collections;

namespace WelveTec.Envalidate.UI.EntityMenu
{
	/// <summary>
	/// A collection of EnvalidateMenuItems.
	/// </summary>
	[Serializable()]
	public class EnvalidateMenuItemCollection : CollectionBase
	{
		#region EnvalidateMenuItemCollection Implementation

		public EnvalidateMenuItemCollection()
		{
		}

		public EnvalidateMenuItem this[int index]
		{
			get
			{
				return (EnvalidateMenuItem)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(EnvalidateMenuItem value)
		{
			return List.Add(value);
		}

		public int IndexOf(EnvalidateMenuItem value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, EnvalidateMenuItem value)
		{
			List.Insert(index, value);
		}

		public void Remove(EnvalidateMenuItem value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Compares each item's Data by reference with == and removes only the first match. When no
		/// item matches, the list is left unchanged. Returning right after RemoveAt avoids walking
		/// indices that have just shifted.
		/// </summary>
		public void RemoveData(object data) 
		{
			for (int ctr = 0; ctr < Count; ctr++)
			{
				if (this[ctr].Data == data) 
				{
					RemoveAt(ctr); 
					return; 
				}
			}
		}

		public bool Contains(EnvalidateMenuItem value)
		{
			// If value is not found in the list, Contains method returns false.
			return List.Contains(value);
		}

		/// <summary>
		/// CollectionBase calls this before inserting or setting through List, so any other type
		/// raises ArgumentException.
		/// </summary>
		protected override void OnValidate(Object value)
		{
			if (! (value is EnvalidateMenuItem) )
				throw new ArgumentException("Value must be of type EnvalidateMenuItem.", "value");
		}

		public void CopyTo(EnvalidateMenuItem[] array, int index)
		{
			List.CopyTo(array, index);
		}

		#endregion
	}
}
