/*
 * Switches between tab pages so that one page is open and its tab selected. Start closes and
 * deselects every page and subscribes to each tab's click. It then opens the page of initialTab,
 * or the first entry if initialTab matches none. Later clicks go through HandleTabClick, which
 * closes the previous page before opening the new one.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Normerix.UI.Tabs
{
	public class TabsController : MonoBehaviour
	{
		#region Editor Fields

		[SerializeField] private TabPage[] tabPages;
		[SerializeField] private Tab       initialTab;

		#endregion

		#region Properties

		public TabPage ActiveTabPage { get; private set; }

		#endregion


		#region Monobehaviour Functions

		private void Start()
		{
			// This is the fallback when no entry matches initialTab, so tabPages needs at least
			// one entry.
			var tabPageActive = tabPages[0];
			foreach (var tabPage in tabPages)
			{
				tabPage.Page.Close();
				tabPage.Tab.Deselect();

				// foreach gives each iteration its own tabPage variable, so each lambda captures
				// its own page.
				tabPage.Tab.OnClick += () => HandleTabClick(tabPage);

				if (tabPage.Tab == initialTab)
				{
					tabPageActive = tabPage;
				}
			}

			HandleTabClick(tabPageActive);
		}

		/// <summary>
		/// Reopens the remembered page when the controller is re-enabled. On the first enable
		/// ActiveTabPage is still null, because Start runs after OnEnable.
		/// </summary>
		private void OnEnable()
		{
			if (ActiveTabPage != null)
			{
				ActiveTabPage.Page.Open();
			}
		}

		#endregion

		#region Functions

		private void HandleTabClick(TabPage tabPage)
		{
			if (ActiveTabPage != null)
			{
				if (ActiveTabPage != tabPage)
				{
					ActiveTabPage.Page.Close();
					ActiveTabPage.Tab.Deselect();
				}
			}

			// Clicking the tab that is already active only reopens its page and leaves the
			// selection as it is.
			if (ActiveTabPage != null && ActiveTabPage == tabPage)
			{
				ActiveTabPage.Page.Open();
				
				return;
			}

			ActiveTabPage = tabPage;
			ActiveTabPage.Page.Open();
			ActiveTabPage.Tab.Select();
		}

		#endregion
	}


	[Serializable]
	public class TabPage
	{
		#region Serialized Fields

		public Tab  Tab;
		public Page Page;

		#endregion
	}
}
