/*
 * Shows a one-entry confirmation layer. Clicking the entry runs OnSure and going back runs
 * OnCancel; either way the layer then destroys itself.
 */
using System;
using UnityEngine;

public class MakeSure : UIBase {
	public string Tips { get; set; }
	public string EnTips { get; set; }
	public Action OnSure { get; set; }
	public Action OnCancel { get; set; }
	public bool WithoutTips { get; set; }

	/// <summary>
	/// Reads Tips, EnTips and WithoutTips, so they only take effect if they are set before Init
	/// runs.
	/// </summary>
	protected override void Init() {
		// A null suffix concatenates as an empty string, so only the tip text is shown.
		string tipSuffix = WithoutTips ? null : "？再次点击确定，返回取消";
		string enTipSuffix = WithoutTips ? null : "? Click again to confirm, or go back to cancel.";
		Menu menu = CreateMenu(Tips + tipSuffix, EnTips + enTipSuffix);
		menu.onclick = delegate {
			if (OnSure != null) OnSure();
			Destroy(gameObject);
		};
		menu.onback = delegate {
			if (OnCancel != null) OnCancel();
			Destroy(gameObject);
		};
		FocusCurMenu();
	}

	/// <summary>
	/// 设置自动发音
	/// </summary>
	/// <param name="isSpeak"></param>
	public void SetAutoSpeak(bool isSpeak) {
		IsAutoSpeak = isSpeak;
	}

	/// <summary>
	/// 跳转到当前菜单
	/// </summary>
	public void JumpCurMenu() {
		FocusCurMenu();
	}
}
