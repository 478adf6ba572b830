/*
 * Lists identifiers for game events such as player state, coin, shop and level changes.
 */
using UnityEngine;

public enum EventID
{
	/// <summary>
	/// None holds value 0, the default of any unassigned EventID.
	/// </summary>
	None,
	OnPlayerHpChanged,
	OnPlayerSeeBoss,
	OnPlayerRelife,
	OnPlayerBulletChanged,
	OnCoinChange,
	OnPlayerEatStarKey,
	OnLevelLose,
	OnLevelWin,
	OnShowShopInMap,
	OnUpdateCoin,
	OnCloseShopInMap,
	OnPlayerBuyItem1,
	OnPlayerBuyItem2,
	OnPlayerBuyItem3,
	OnPlayerBuyItem4,
	OnVideoComplete
}
