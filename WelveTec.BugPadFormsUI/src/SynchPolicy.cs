using System;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Values of <see cref="Preferences.AutoSynchPolicy"/>: what happens to the offline data store
	/// when the main window closes while connected to the master.
	/// </summary>
	public class SynchPolicy
	{
		/// <summary>
		/// The offline data store is left as it is.
		/// </summary>
		public const int NoAutoSynch = 0;
		/// <summary>
		/// The user is asked whether to synchronize.
		/// </summary>
		public const int Prompt = 1;
		/// <summary>
		/// The offline data store is synchronized without asking.
		/// </summary>
		public const int AutoSynch = 2;

		protected SynchPolicy()
		{
		}
	}

	/// <summary>
	/// The names the main window reads <see cref="Preferences.AutoSynchPolicy"/> by; the values are
	/// those of <see cref="SynchPolicy"/>.
	/// </summary>
	public class AutoSynchPolicy : SynchPolicy
	{
		/// <summary>
		/// The offline data store is synchronized without asking; same as <see cref="SynchPolicy.AutoSynch"/>.
		/// </summary>
		public const int Always = AutoSynch;

		private AutoSynchPolicy()
		{
		}
	}
}
