/*
 * Shows a shopping-cart menu built from a map of shop items to quantities, or only an "empty"
 * notice when the map has no entries. Each item gets a line with its name and unit price, followed
 * by a buy entry that shows the total and a tiered discounted price. Confirming the purchase sends
 * the stored dictionary as a request.
 */
using System.Collections.Generic;
using static ItemClientCmd;

public class ShoppingCartLayer:UIBase
{
	Dictionary<stShopItem, ushort> dictShoppingCart;

	internal void SetItem(Dictionary<stShopItem, ushort> dict, GlobalData.ShopInfo si)
	{
		// Kept in a field so the confirm callback later sends this same dictionary object.
		dictShoppingCart = dict;
		if (dictShoppingCart.Count == 0)
		{
			JumpMenu(CreateMenu("购物车是空的", "Shopping Cart is Empty"));
			return;
		}

		JumpMenu(CreateMenu("购物车有" + dictShoppingCart.Count + "种商品", "There are " + dictShoppingCart.Count + " items in the shopping cart"));
		uint totalPrice = 0;
		uint totalCount = 0;
		foreach(KeyValuePair<stShopItem, ushort> kvp in dictShoppingCart)
		{
			ObjectBase objectBase = CTableManagerSys.GetObjectBase(kvp.Key.id);
			CreateMenu(kvp.Value + "个" + objectBase.strName + "，每个" + kvp.Key.money + "仙石",
				kvp.Value + " " + objectBase.strName + " , " + kvp.Key.money + " Diamond each");
			totalPrice += kvp.Key.money * kvp.Value;
			totalCount += kvp.Value;
		}

		// Tiers are checked from the top, so only the first match applies: a total of 450 falls in
		// the 300 tier and becomes 410, while a total under 100 is not discounted.
		uint discountedPrice = totalPrice;
		if (discountedPrice >= 2000)
			discountedPrice -= 500;
		else if (discountedPrice >= 1000)
			discountedPrice -= 200;
		else if (discountedPrice >= 500)
			discountedPrice -= 80;
		else if (discountedPrice >= 300)
			discountedPrice -= 40;
		else if (discountedPrice >= 200)
			discountedPrice -= 25;
		else if (discountedPrice >= 100)
			discountedPrice -= 10;
		
		CreateMenu("购买（总价" + totalPrice + "仙石，折后价" + discountedPrice + "仙石）", "Buy ( Total Price : " + totalPrice + " Diamond, Discounted price : " + discountedPrice + " Diamond )").onclick =
			() =>
			{
				// The captured count and price are the ones computed in this SetItem call.
				OnClickBuy(totalCount, discountedPrice);
			};
	}

	private void OnClickBuy(uint totalCount, uint discountedPrice)
	{
		// When this call returns true, no confirmation is shown and nothing is sent.
		if (GlobalData.GetInstance.SetCancelSafe()) return;

		CreateMakeSure("一键结算需要花费" + discountedPrice + "仙石，是否继续", "Would you like to spend " + discountedPrice + " " + CUtility.GetStrMoney(3) + " on " + totalCount +" items",
			() =>
			{
				stShoppingCartBuyNpcTradeUserCmd stRequest = new stShoppingCartBuyNpcTradeUserCmd();
				stRequest.dictShoppingCart = dictShoppingCart;

				NetClient.ClientSendCommand(stRequest);
			});

	}
}
