/*
 * Builds a selection menu layer whose options each run an action when clicked; Init focuses the
 * current entry.
 */
using System;

public class MakeSelect : UIBase {
	public bool isStay;

	protected override void Init() {
		FocusCurMenu();
	}

	public void AddOption(string name, string enName, Action action) {
		CreateMenu(name, enName).onclick = delegate {
			if (action != null) action();
			// Closes the layer after the action unless isStay keeps it open.
			if (!isStay) DestroySelf(IsAutoSpeak);
		};
	}

	/// <summary>
	/// 添加带有语音说明的
	/// </summary>
	public void AddOption(Action onfocus, Action action) {
		Menu menu = CreateMenu();
		menu.onfocus = onfocus;
		menu.onclick = action;
	}

	// 设置菜单的状态为隐藏或显示
	public void SetState(bool isHide) {
		baseMenu.isHide = isHide;
	}
}
