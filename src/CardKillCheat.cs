/*
 * Builds the in-room menu with a notice, a share action and a leave action for a CardKillRoom.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class CardKillCheat : UIBase //房间菜单界面
{
	public CardKillCheat()
	{
		order=2;
	}
	public void SetData(CardKillRoom room)
	{
		CreateMenu("现在你暂时关闭了迷梦传说房间界面，可自由移动与发送聊天消息，下光标关闭此界面可返回到迷梦传说房间界面", "Now you have temporarily closed the interface of the Dreamland Legend room. You can move freely and send chat messages. You can press down arrow to return to the interface of the  Dreamland Legend room");
		FocusCurMenu();
		CreateMenu("分享房间", "Share room").onclick=new Action(()=>{
			PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
				(GlobalBehaviour.GetInstance.UseEnglish? "[Dreamland Legend "+CardKillMain.gameModeEnNames[(int)room.mode] : "[迷梦传说"+CardKillMain.gameModeNames[(int)room.mode])+"]"
				, ChatClientCmd.eChatLinkType.LEGEND_ROOM, (uint)((room.masterId << 1) | room.pwd), true);
		});
		CreateMenu("离开房间", "Leave from the room").onclick=new Action(()=>{
			// The menu is destroyed before the room quits.
			DestroySelf(false);
			room.QuitGame();
		});
	}
}
