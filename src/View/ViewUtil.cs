/*
 * Extension helpers shared by the windows: they set the form icon, and they restore and persist
 * window location and size through setting bindings. They also build read-only grid rows and hold
 * a window's aspect ratio while it is dragged. ResizeAspectRatio takes a WM_SIZING message, whose
 * LParam points to the proposed window rectangle and whose WParam names the edge or corner being
 * dragged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Linq.Expressions;
using System.Windows.Forms;

using Ragnarok.Utility;
using Ragnarok.ObjectModel;
using Ragnarok.Forms;
using Ragnarok.Forms.Bindings;
using BindingsCollection = Ragnarok.Forms.Bindings.BindingsCollection;

using K = WhaleWatcher.Properties.Resources;

namespace WhaleWatcher.View
{
	public static class ViewUtil
	{
		// ウィンドウのサイズはアスペクト比を維持したまま可変とする

		// ＷＭ＿ＳＩＺＩＮＧ メッセージ
		public const int WM_SIZING = 0x0214;

		// Structure contains the window position
		public struct RECT
		{
			/// <summary>
			/// Field order must stay Left, Top, Right, Bottom to match the native rectangle that
			/// PtrToStructure reads and StructureToPtr writes.
			/// </summary>
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		// WMSZ defined in winuser.h
		private const int WMSZ_LEFT = 1;
		private const int WMSZ_RIGHT = 2;
		private const int WMSZ_TOP = 3;
		private const int WMSZ_BOTTOM = 6;

		/// <summary>
		/// フォームの初期化を行う。
		/// </summary>
		public static void InitializeForm(this Form form)
		{
			form.Icon = K.Icon;
		}

		/// <summary>
		/// ウィンドウの場所を記憶するようにします。
		/// 既に開かれているフォームと解釈してフォーム位置を Settings から復元します。
		/// </summary>
		public static void LoadLocation(this Form form, BindingsCollection bindings, string isOpenedPropertyName, string locationPropertyName)
		{
			var settings = Global.Settings;
			if(settings == null) throw new InvalidOperationException("Global.Settings is null.");

			// On the first open the system chooses the position and the flag is set, so later
			// opens restore the bound location with Manual placement.
			var isOpen = settings.GetValue<bool>(isOpenedPropertyName);
			if(isOpen)
			{
				form.StartPosition = FormStartPosition.Manual;
			}
			else
			{
				form.StartPosition = FormStartPosition.WindowsDefaultLocation;
				settings.SetValue(isOpenedPropertyName, true);
			}
			bindings.Add(form, "Location", settings, locationPropertyName, null);

			// Runs only for a restored position, after the binding is added, so a saved location
			// off the current screens can be brought back into view.
			if(isOpen) DialogUtil.AdjustInDisplay(form);
		}

		/// <summary>
		/// ウィンドウの場所とサイズを記憶するようにします。
		/// 既に開かれているフォームと解釈してフォーム位置とサイズを Settings から復元します。
		/// </summary>
		public static void LoadLocationAndSize(this Form form, BindingsCollection bindings, string isOpenedPropertyName, string locationPropertyName, string sizePropertyName)
		{
			var settings = Global.Settings;
			if(settings == null) throw new InvalidOperationException("Global.Settings is null.");

			var isOpen = settings.GetValue<bool>(isOpenedPropertyName);
			if(isOpen)
			{
				form.StartPosition = FormStartPosition.Manual;
			}
			else
			{
				form.StartPosition = FormStartPosition.WindowsDefaultLocation;
				// On the first open the size setting is seeded with the form's current size before
				// the Size binding is added.
				settings.SetValue(sizePropertyName, form.Size);
				settings.SetValue(isOpenedPropertyName, true);
			}
			bindings.Add(form, "Location", settings, locationPropertyName, null);
			bindings.Add(form, "Size", settings, sizePropertyName, null);

			if(isOpen) DialogUtil.AdjustInDisplay(form);
		}

		public static DataGridViewRow CreateDataGridViewRow(params object[] values)
		{
			// Null values become empty strings. Tag keeps the value itself, while Value and
			// ToolTipText show its string form.
			var cells = values.Select(c => c ?? string.Empty).Select(c => new DataGridViewTextBoxCell
			{
				Tag = c,
				Value = c.ToString(),
				ToolTipText = c.ToString()
			});

			var row = new DataGridViewRow() { ReadOnly = true };
			row.Cells.AddRange(cells.ToArray());
			return row;
		}

		/// <summary>
		/// The aspect applies to the window size less extraW and extraH. Dragging a side with width
		/// 420, extraW 20, extraH 40 and aspect 2 gives height 40 + 400 / 2 = 240. Dragging top or
		/// bottom with height 240 gives width 20 + 200 * 2 = 420.
		/// </summary>
		public static void ResizeAspectRatio(ref Message m, double aspect, double extraW, double extraH)
		{
			var r = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));

			var side = m.WParam.ToInt32();
			if(side == WMSZ_LEFT || side == WMSZ_RIGHT || side == 7 || side == 8) // left, right, bottomleft, bottomright
			{
				var w = r.Right - r.Left - extraW;
				var h = (int)(extraH + w / aspect);
				r.Bottom = r.Top + h;
			}
			else if(side == 4 || side == 5) // topleft, topright
			{
				var w = r.Right - r.Left - extraW;
				var h = (int)(extraH + w / aspect);
				r.Top = r.Bottom - h;
			}
			else if(side == WMSZ_TOP || side == WMSZ_BOTTOM)
			{
				var h = r.Bottom - r.Top - extraH;
				var w = (int)(extraW + h * aspect);
				r.Right = r.Left + w;
			}
			// Writes the adjusted rectangle back through LParam; WM_SIZING uses that memory as the
			// window's new bounds.
			Marshal.StructureToPtr(r, m.LParam, true);
		}
	}
}
