// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Gyroscope): key presses and the mouse position set by the host for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		static readonly HashSet<int> _held = new HashSet<int>(), _downs = new HashSet<int>();
		internal static Vector3 _mousePosition;
		static readonly Gyroscope _gyro = new Gyroscope();

		public static bool GetKeyDown(KeyCode key) => _pressed.Contains(key);
		/// <summary>
		/// Nothing here adds to the button sets, so both mouse queries always give false, where
		/// Unity reads the real mouse.
		/// </summary>
		public static bool GetMouseButton(int button) => _held.Contains(button);
		public static bool GetMouseButtonDown(int button) => _downs.Contains(button);
		public static Vector3 mousePosition => _mousePosition;
		/// <summary>
		/// Always zero, where Unity reads the accelerometer.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;
		public static Gyroscope gyro => _gyro;

		internal static void EndFrame()
		{
			_pressed = new HashSet<KeyCode>();
			_downs.Clear();
		}
		internal static void Clear()
		{
			EndFrame(); _held.Clear();
			_mousePosition = Vector3.zero;
		}
	}
}
