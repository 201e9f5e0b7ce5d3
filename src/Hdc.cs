/*
 * Holds a Win32 device context made by CreateDC for the display or a named printer. The handle
 * stays in HDC until Release deletes it and sets it to IntPtr.Zero, so later Release calls do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace JalvoRia.VBReport.Wpf
{
	/// <summary>
	/// Win32 のデバイスコンテキストを保持します。
	/// </summary>
	public class Hdc
	{
		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr CreateDC(string driver, string device, string output, IntPtr devMode);

		[DllImport("gdi32.dll")]
		static extern bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// デバイスコンテキストを作成します。
		/// </summary>
		/// <param name="printerName">プリンター名。空文字列のときはディスプレイ</param>
		public Hdc(string printerName)
		{
			// For the display, "DISPLAY" is passed as the driver; for a printer, the name is
			// passed as the device with a null driver.
			HDC = string.IsNullOrEmpty(printerName) ? CreateDC("DISPLAY", null, null, IntPtr.Zero) : CreateDC(null, printerName, null, IntPtr.Zero);
		}

		/// <summary>
		/// デバイスコンテキストのハンドルを取得します。
		/// </summary>
		public IntPtr HDC { get; private set; }

		/// <summary>
		/// デバイスコンテキストを解放します。二度呼んでもかまいません。
		/// </summary>
		public void Release()
		{
			if (HDC != IntPtr.Zero)
				DeleteDC(HDC);
			HDC = IntPtr.Zero;
		}
	}
}
