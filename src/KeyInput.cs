/*
 * Installs a keyboard hook on the current thread that swallows letter, digit, punctuation and Caps
 * Lock messages and records them per frame, so key queries read this recorded state instead of
 * Unity's Input while the hook is on. The press and hold queries read Unity's Input directly and
 * track a fixed set of keys, which all reach Unity because the hook passes them on. UpdatePressKey
 * must run each frame before the click and hold queries, and LateUpdateCancelKey after them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class KeyInput
{
	public delegate int HookProc(int nCode, int wParam, System.IntPtr lParam);

	private static bool anykey;

	/// <summary>
	/// Zero means no hook is installed, and GetKeyDown, GetKeyUp and GetKey then fall back to
	/// Unity's Input.
	/// </summary>
	private static int hKeyboardHook = 0;

	/// <summary>
	/// Maps each key to the frame of its press message; the entry stays while the key is held,
	/// which is what GetKey tests.
	/// </summary>
	private static Dictionary<KeyCode, int> dictKeyDown = new Dictionary<KeyCode, int>();

	private static Dictionary<KeyCode, int> dictKeyUp = new Dictionary<KeyCode, int>();

	/// <summary>
	/// Maps each tracked key to the Time.time of its last press; only keys seeded in SetHook are
	/// tracked by the click and hold queries.
	/// </summary>
	private static Dictionary<KeyCode, float> dictPressKey = new Dictionary<KeyCode, float>();

	private static List<KeyCode> listHoldKey = new List<KeyCode>();

	private static List<KeyCode> listCancelKey = new List<KeyCode>();

	/// <summary>
	/// Buffers keys pressed this frame, because dictPressKey cannot be written while it is being
	/// enumerated.
	/// </summary>
	private static List<KeyCode> needUpdateList = new List<KeyCode>();

	/// <summary>
	/// Held in static fields so the native hook keeps a live delegate that the garbage collector
	/// will not reclaim.
	/// </summary>
	private static readonly HookProc keyboardHookDelegate = KeyboardHookProc;

	private static readonly HookProc shieldHookDelegate = ShieldKeyHookProc;

	[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, System.IntPtr hInstance, uint threadId);

	[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	private static extern bool UnhookWindowsHookEx(int idHook);

	[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	private static extern int CallNextHookEx(int idHook, int nCode, int wParam, System.IntPtr lParam);

	[DllImport("kernel32.dll")]
	private static extern uint GetCurrentThreadId();

	private static int KeyboardHookProc(int nCode, int wParam, System.IntPtr lParam)
	{
		if (nCode == 0)
		{
			KeyCode key = KeyCode.None;
			// Maps virtual-key codes to KeyCode values; for example VK 65 ('A') becomes 97
			// (KeyCode.A), and VK 219 ('[') becomes 91 (LeftBracket).
			if (65 <= wParam && wParam <= 90)
			{
				key = (KeyCode)(wParam + 32);
			}
			else if (48 <= wParam && wParam <= 57)
			{
				key = (KeyCode)wParam;
			}
			else if (219 <= wParam && wParam <= 221)
			{
				key = (KeyCode)(wParam - 128);
			}
			else if (187 <= wParam && wParam <= 190)
			{
				key = (KeyCode)(wParam - 144);
			}
			else if (wParam == 191)
			{
				key = KeyCode.Slash;
			}
			else if (wParam == 192)
			{
				key = KeyCode.BackQuote;
			}
			else if (wParam == 186)
			{
				key = KeyCode.Semicolon;
			}
			else if (wParam == 222)
			{
				key = KeyCode.Quote;
			}
			else if (wParam == 20)
			{
				key = KeyCode.CapsLock;
			}
			else
			{
				// Unmapped keys go on to the next hook and reach Unity as usual.
				return ShieldKeyHookProc(nCode, wParam, lParam);
			}
			int num = (int)lParam.ToInt64();
			// Bit 30 is the previous key state and bit 31 is the transition state. Both clear
			// means a fresh press, so auto-repeats are skipped; both set means a release.
			bool flag = (num & 0x40000000u) >> 30 != 0;
			bool flag2 = ((long)num & 0x80000000L) >> 31 != 0L;
			if (!flag && !flag2)
			{
				// GetKeyDown reports this press only on the following frame, when frameCount - 1
				// equals this value.
				dictKeyDown[key] = Time.frameCount;
				anykey = true;
			}
			else if (flag && flag2)
			{
				if (dictKeyDown.ContainsKey(key))
				{
					dictKeyDown.Remove(key);
				}
				dictKeyUp[key] = Time.frameCount;
				if (dictKeyDown.Count == 0)
				{
					anykey = false;
				}
			}
			// A nonzero return stops the message, so Unity's Input never sees the mapped keys.
			return 1;
		}
		return ShieldKeyHookProc(nCode, wParam, lParam);
	}

	private static int ShieldKeyHookProc(int nCode, int wParam, System.IntPtr lParam)
	{
		return CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
	}

	internal static void SetHook()
	{
		if (hKeyboardHook != 0)
		{
			UnhookWindowsHookEx(hKeyboardHook);
		}
		// Hook type 2 is WH_KEYBOARD, limited to this thread by the thread id.
		hKeyboardHook = SetWindowsHookEx(2, keyboardHookDelegate, System.IntPtr.Zero, GetCurrentThreadId());
		Debug.Assert(hKeyboardHook != 0, "钩子未安装成功");
		Input.ResetInputAxes();
		Debug.Log("已安装键盘钩子");
		if (dictPressKey.Count == 0)
		{
			dictPressKey.Add(KeyCode.F1, 0f);
			dictPressKey.Add(KeyCode.F2, 0f);
			dictPressKey.Add(KeyCode.F3, 0f);
			dictPressKey.Add(KeyCode.F4, 0f);
			dictPressKey.Add(KeyCode.F5, 0f);
			dictPressKey.Add(KeyCode.Return, 0f);
			dictPressKey.Add(KeyCode.Space, 0f);
			dictPressKey.Add(KeyCode.LeftControl, 0f);
			dictPressKey.Add(KeyCode.RightControl, 0f);
		}
	}

	internal static void Unhook()
	{
		if (hKeyboardHook != 0)
		{
			bool unhooked = UnhookWindowsHookEx(hKeyboardHook);
			Debug.Assert(unhooked, "钩子未卸载成功");
			// The handle of this pass-through hook is only logged; setting the field to 0
			// afterwards switches all queries back to Unity's Input.
			hKeyboardHook = SetWindowsHookEx(2, shieldHookDelegate, System.IntPtr.Zero, GetCurrentThreadId());
			Debug.LogFormat("已卸载键盘钩子{0}", hKeyboardHook);
			hKeyboardHook = 0;
			Input.ResetInputAxes();
			dictKeyDown.Clear();
			dictKeyUp.Clear();
			listHoldKey.Clear();
			listCancelKey.Clear();
			needUpdateList.Clear();
			anykey = false;
		}
	}

	internal static void ClearKeyPressDown()
	{
		dictKeyDown.Clear();
	}

	internal static bool GetKeyDown(KeyCode kc)
	{
		if (hKeyboardHook == 0)
		{
			return Input.GetKeyDown(kc);
		}
		if (dictKeyDown.ContainsKey(kc) && dictKeyDown[kc] == Time.frameCount - 1)
		{
			// A reported press also clears the CtrlKeyDown flag on GlobalBehaviour's instance.
			GlobalBehaviour.GetInstance.CtrlKeyDown = false;
			return true;
		}
		return false;
	}

	internal static bool GetKeyUp(KeyCode kc)
	{
		if (hKeyboardHook == 0)
		{
			return Input.GetKeyUp(kc);
		}
		if (dictKeyUp.ContainsKey(kc) && dictKeyUp[kc] == Time.frameCount - 1)
		{
			return true;
		}
		return false;
	}

	internal static bool GetKey(KeyCode kc)
	{
		if (hKeyboardHook == 0)
		{
			return Input.GetKey(kc);
		}
		if (dictKeyDown.ContainsKey(kc))
		{
			return true;
		}
		return false;
	}

	internal static bool GetKeyClick(KeyCode kc)
	{
		if (!dictPressKey.ContainsKey(kc))
		{
			return false;
		}
		// A click is a release less than 0.3 s after the press. For example, a press at 1.00 and a
		// release at 1.25 gives 0.25, which counts.
		if (Input.GetKeyUp(kc) && !listCancelKey.Contains(kc) && Time.time - dictPressKey[kc] < 0.3f)
		{
			return true;
		}
		return false;
	}

	internal static bool GetKeyHoldStart(KeyCode kc)
	{
		if (!dictPressKey.ContainsKey(kc))
		{
			return false;
		}
		// A new press clears the previous hold mark, so a hold can start again.
		if (Input.GetKeyDown(kc) && listHoldKey.Contains(kc))
		{
			listHoldKey.Remove(kc);
		}
		// This fires once per press, at the first frame held for 0.3 s or more. Adding the key to
		// listHoldKey blocks repeats.
		if (Input.GetKey(kc) && !listHoldKey.Contains(kc) && !listCancelKey.Contains(kc) && Time.time - dictPressKey[kc] >= 0.3f)
		{
			listHoldKey.Add(kc);
			return true;
		}
		return false;
	}

	internal static bool GetKeyHoldEnd(KeyCode kc)
	{
		if (!dictPressKey.ContainsKey(kc))
		{
			return false;
		}
		if (Input.GetKeyUp(kc) && listHoldKey.Contains(kc) && Time.time - dictPressKey[kc] >= 0.3f)
		{
			listHoldKey.Remove(kc);
			return true;
		}
		return false;
	}

	internal static bool GetKeyHoldCancel(KeyCode kc)
	{
		if (!dictPressKey.ContainsKey(kc))
		{
			return false;
		}
		// Escape or either Ctrl key during a hold cancels it. The key then cannot click or start a
		// hold until LateUpdateCancelKey sees its release.
		if (listHoldKey.Contains(kc) && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl)))
		{
			listHoldKey.Remove(kc);
			listCancelKey.Add(kc);
			return true;
		}
		return false;
	}

	internal static bool anyKey
	{
		get
		{
			return anykey;
		}
	}

	internal static void UpdatePressKey()
	{
		bool flag = false;
		foreach (KeyValuePair<KeyCode, float> item in dictPressKey)
		{
			if (Input.GetKeyDown(item.Key))
			{
				needUpdateList.Add(item.Key);
			}
			else if (Input.GetKeyUp(item.Key) && !flag)
			{
				flag = true;
			}
		}
		// A true value set by the hook is kept. Otherwise the flag is recomputed, also counting a
		// tracked key released this frame.
		if (!anykey || hKeyboardHook == 0)
		{
			anykey = Input.anyKey || Input.anyKeyDown || flag;
		}
		for (int i = 0; i < needUpdateList.Count; i++)
		{
			dictPressKey[needUpdateList[i]] = Time.time;
		}
		needUpdateList.Clear();
	}

	internal static void LateUpdateCancelKey()
	{
		foreach (KeyValuePair<KeyCode, float> item in dictPressKey)
		{
			if (Input.GetKeyUp(item.Key) && listCancelKey.Contains(item.Key))
			{
				listCancelKey.Remove(item.Key);
			}
		}
	}
}
