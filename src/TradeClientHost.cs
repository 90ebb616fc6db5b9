/*
 * Embeds an outside window, active_window, inside WPF through HwndHost by making it a borderless
 * child and reparenting it to the host's HWND. SetActiveWindow must be called before WPF builds
 * the host, because BuildWindowCore reparents active_window and returns it as the hosted handle.
 * show_window and hide_window then restyle the window, show or hide it, and switch the host's
 * height between auto and zero. Hiding also detaches HwndHost's private LayoutUpdated handler so a
 * hidden panel is not force-resized, and showing reattaches it. isShow gates position updates, and
 * closing the main window sends the embedded window a WM_CLOSE.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

using Hevo.UI.Theming;
using Hevo.Util;

namespace Product.FuturePro 
{
public class TradeClientHost : System.Windows.Interop.HwndHost
    {
        const int GWL_STYLE = (-16);

        const int WS_CHILD = 0x40000000; //child window

        const int WS_BORDER = 0x00800000; //window with border

        const int WM_CLOSE = 0x0010;

        /// <summary>
        /// 窗口还原
        /// </summary>
        const int SW_SHOW = 5;

        /// <summary>
        /// Stays 1 until BuildWindowCore reads OS.dpi_scale.
        /// </summary>
        public double dpi_X = 1;

        private IntPtr parent_window;

        private IntPtr active_window;
        private IntPtr old_parent_window;

        public Dictionary<IntPtr, bool> hwndHosts = new Dictionary<IntPtr, bool>();

        bool isShow = false;

        private IntPtr hookid = new IntPtr(3);

        public IntPtr GetActiveWindow()
        {
            return active_window;
        }

        public void SetActiveWindow(IntPtr hwnd)
        {
            this.active_window = hwnd;
        }

        public void show_window(IntPtr hwnd,double height)
        {
            // Reattaches the layout handler only if an earlier hide_window removed it.
            if(isRemoveLayoutHandle)
            {
                AddLayoutUpdated();
            }

            // NaN restores automatic height after hide_window set it to 0.
            this.Height = double.NaN;
            isShow = true;
            this.Focus();
            this.active_window = hwnd;
            int nRet = WinApi.GetWindowLong(active_window, GWL_STYLE);
            // OR sets the child bit (0x40000000) and AND with the complement clears the border bit
            // (0x00800000), so a bordered popup becomes a borderless child.
            WinApi.SetWindowLong(active_window, GWL_STYLE, (nRet | WS_CHILD) & ~WS_BORDER);

            // parent_window is assigned only in BuildWindowCore, so show_window expects the host
            // to have been built already.
            old_parent_window = WinApi.SetParent(active_window, parent_window);

            if (this.Visibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Visible;
                // The window is shown only when the host was not already Visible.
                WinApi.ShowWindow(hwnd, SW_SHOW);
            }

            if(Application.Current.MainWindow != null)
                Application.Current.MainWindow.Activate();
        }

        public void hide_window(IntPtr hwnd)
        {
            // The flag stops the handler from being removed twice.
            if(!isRemoveLayoutHandle)
            {
                RemoveLayoutUpdated();
            }
            isShow = false;
            int nRet = WinApi.GetWindowLong(active_window, GWL_STYLE);

            // 0 is SW_HIDE. Height 0 with MinHeight 0 lets the host take no layout space.
            WinApi.ShowWindow(hwnd, 0);
            this.MinHeight = 0;
            this.Height = 0;
        }

        bool isRemoveLayoutHandle = false;

        /// <summary>
        /// 因为整个软件面板闲置后, 重新显示面板可能是动画效果, 强制调整大小会发生闪烁, 故此提供移除Layout事件的方法, 防止强制调整大小
        /// </summary>
        internal void RemoveLayoutUpdated()
        {
            // The handler is looked up once and cached, so later calls reuse it.
            if (LayoutPosHandler == null)
            {
                // Reflection on HwndHost's private field. If the field is missing or empty,
                // nothing is removed and isRemoveLayoutHandle stays false.
                var p = typeof(System.Windows.Interop.HwndHost).GetField("_handlerLayoutUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
                if (p != null)
                {
                    var v = p.GetValue(this);
                    if (v != null)
                    {
                        LayoutPosHandler = v as EventHandler;
                    }
                }
            }
            if (LayoutPosHandler != null)
            {
                this.LayoutUpdated -= LayoutPosHandler;
                isRemoveLayoutHandle = true;
            }
        }
        /// <summary>
        /// 当面板唤醒后, 恢复 可能闲置了Layout事件
        /// </summary>
        internal void AddLayoutUpdated()
        {
            if (LayoutPosHandler != null)
            {
                this.LayoutUpdated += LayoutPosHandler;
                isRemoveLayoutHandle = false;
            }
        }
        EventHandler LayoutPosHandler;

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            dpi_X = OS.dpi_scale;

            // The handler is subscribed each time the host builds its window.
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            int nRet = WinApi.GetWindowLong(active_window, GWL_STYLE);
            WinApi.SetWindowLong(active_window, GWL_STYLE, (nRet | WS_CHILD) & ~WS_BORDER);
            old_parent_window = WinApi.SetParent(active_window, hwndParent.Handle);
            parent_window = hwndParent.Handle;
            // The outside window's handle becomes the hosted child.
            return new HandleRef(this, active_window);
        }

        /// <summary>
        /// Left empty, so the host does not destroy the embedded window. It is closed only through
        /// MainWindow_Closing.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }
        /// <summary>
        /// 关闭此窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If an earlier handler cancelled the close, the embedded window stays open.
            if (e.Cancel)
            {
                return;
            }
            if (WinApi.IsWindow(active_window))
            {
                if (WinApi.IsWindow(active_window))
                {
                    int r = 0;
                    // 0x0002 is SMTO_ABORTIFHUNG, and the wait is at most 100 ms, so a hung child
                    // cannot block shutdown for long.
                    WinApi.SendMessageTimeoutA(active_window.ToInt32(), WM_CLOSE, 0, 0, 0x0002, 100, ref r);
                }
            }
        }

        protected override void OnWindowPositionChanged(Rect rcBoundingBox)
        {
            // Position changes are forwarded only while shown, so a hidden window is not moved or
            // resized.
            if(isShow)
            {
                base.OnWindowPositionChanged(rcBoundingBox);
            }
        }
    }
}
