/*
 * Enumerates event categories: level results, purchases, invites, menu clicks, item buys and ad
 * states.
 */
using UnityEngine;

public enum EventCategory
{
	/// <summary>
	/// Values count from 0 in declaration order, so inserting or reordering members renumbers every
	/// later one.
	/// </summary>
	LevelPassed,
	LevelPassedBOSS,
	LevelFail,
	LevelFailBOSS,
	InAppSuccess,
	InAppFail,
	FBInviteCancel,
	FBInviteSuccess,
	
	ClickExitMainGame,
	ClickRestartGame,
	ClickReplayGameVictory,
	ClickReplayGameDefeat,
	ClickShopInDefeatScreen,
	ClickRelifeInDefeatScreen,
	
	BuyBullet,
	BuyHealth,
	
	AdmobInterRequestSuccess,
	AdmobInterRequestFailed,
	AdmobInterOpen,
	AdmobInterClosing,
	AdmobInterClosed,
	AdmobVideoOpen,
	AdmobVideoClose,
	AdmobVideoSuccess,
	AdmobVideoFailed,
	RemoveAds
}
