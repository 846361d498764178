/*
 * Builds a bare code popup in memory, types a code into its input field and lets Code.Continue
 * redeem it through the promo code server, then checks coins, best score and whether the change
 * survives a restart. The server component and the store screen are kept in statics, so Popup
 * creates them only on the first call and every later popup reuses them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hop.Tests
{
	// Codes of stubs/server/promocodes.txt, typed in the game's code popup and redeemed through PromoCodeServer.
	public class CodeTests
	{
		static GameObject storeScreen;

		static Code Popup()
		{
			if (PromoCodeServer.instance == null) new GameObject("PromoCodeServer").AddComponent<PromoCodeServer>();
			if (storeScreen == null)
			{
				storeScreen = new GameObject("StoreScreen");
				GameObject store = new GameObject("Store");
				store.SetActive(false);
				store.transform.SetParent(storeScreen.transform);
				Store.instance = store.AddComponent<Store>();
				Store.instance.holder = new GameObject("holder");
			}
			// The store screen is hidden before each redemption so that the later activeSelf check
			// shows that the redemption itself reopened it.
			storeScreen.SetActive(false);
			GameObject popup = new GameObject("CodePopup"), code = new GameObject("Code");
			code.transform.SetParent(popup.transform);
			new GameObject("InputField").AddComponent<InputField>().transform.SetParent(code.transform);
			new GameObject("message").AddComponent<Text>().transform.SetParent(code.transform);
			return code.AddComponent<Code>();
		}

		static Code Redeem(string typed)
		{
			Code code = Popup();
			code.field.text = typed;
			code.Continue();
			// Continue alone does not finish the redemption; the assertions that follow rely on
			// these two frames having run.
			EngineHost.Frame();
			EngineHost.Frame();
			return code;
		}

		[Fact]
		public void PayloadsGiveCoinsAndMergePrefs()
		{
			Fresh.Save();
			SaveCentral.SetInt("coins", 7);
			SaveCentral.SetInt("record", 40);
			Code code = Redeem(" coins500 ");
			Assert.Equal(507, SaveCentral.GetInt("coins"));
			Assert.True(code == null);
			Assert.True(storeScreen.activeSelf);
			Redeem("BESTHOP");
			Assert.Equal(100, SaveCentral.GetInt("record"));
			Fresh.Reload();
			Assert.Equal(100, SaveCentral.GetInt("record"));
		}
	}
}
