/*
 * Plugs into the OpenNETCF message loop and hands a fixed set of message types (key down/up, left
 * button down/up, setting change and 0x8003) to a single WndProc delegate, whose return value
 * becomes the filter-out decision. It also stores a window handle and a dismiss list of handles,
 * both obtained by briefly capturing the mouse on a control and reading the capture window back.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;

using OpenNETCF.Windows.Forms;
using OpenNETCF;

namespace HardWareKeyHandler
{
    /// <summary>
    /// Delegate handling process messages
    /// </summary>
    public delegate bool WinProc(ref Microsoft.WindowsCE.Forms.Message m);//ref 引用本地变量

    internal class WinProcFilter : OpenNETCF.Windows.Forms.IMessageFilter
	{
        /// <summary>
        /// Message IDs kept here; the remaining ones are written as literals in PreFilterMessage.
        /// </summary>
        private const int WM_KEYUP = 0x0101;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;

        /// <summary>
        /// Message handler
        /// </summary>
        public WinProc WndProc;

        /// <summary>
        /// Set by the constructors or setHandle; IntPtr.Zero until one of them runs.
        /// </summary>
        private IntPtr handle;
		private ArrayList allowList = new ArrayList();
		private ArrayList dismissList = new ArrayList();

        // DLL IMPORT
		
        [DllImport("coredll.dll")]
        private static extern int GetWindowText(IntPtr hWnd, string lpString, int nMaxCount);


        [DllImport("coredll.dll")]
        static extern IntPtr GetCapture();

        /// <summary>
        /// 屏幕handle参数
        /// </summary>
        public WinProcFilter()
		{
			handle=System.IntPtr.Zero;
		}
		
        /// <summary>
        /// 屏幕handle参数
        /// </summary>
        /// <param name="msghandle"></param>
        public WinProcFilter(IntPtr msghandle)
		{
			handle = msghandle;
		}
		
        /// <summary>
        /// 添加监听读取，seed参来源与handle参数
        /// </summary>
        /// <param name="hand"></param>
        public void addToDismissList(IntPtr hand)
		{
                dismissList.Add(hand);
		}

        /// <summary>
        /// 添加监听读取，seed参来源与ctl参数
        /// </summary>
        /// <param name="ctl"></param>
		public void addToDismissList(Control ctl)
		{
			// Taking mouse capture makes the control's native window the capture window, so
			// GetCapture returns its handle; capture is released straight away.
			ctl.Capture = true;
			IntPtr intp = WinProcFilter.GetCapture();
			ctl.Capture = false;
			dismissList.Add(intp);
		}

        /// <summary>
        /// 将父窗口handle添加进IMessageFilter好让OpenNETCF.Windows.Forms.ApplicationEx作为输出
        /// </summary>
        /// <param name="ctl"></param>
        public void setHandle(Control ctl)
        {
            ctl.Capture = true;
            handle = GetCapture();
            ctl.Capture = false;
        }

        /// <summary>
        /// 构造函数参数为Control
        /// </summary>
        /// <param name="ctl"></param>
		public WinProcFilter(Control ctl)
		{
			ctl.Capture = true;
			handle = WinProcFilter.GetCapture();
			ctl.Capture = false;
		}
        
        /// <summary>
        /// 处理函数，为WMMessageReceived具体实现 
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message m)
		{
			bool filterOut = false;			
			
			if( WndProc != null ) 
			{
                // Messages outside this set return false and are dispatched normally without
                // reaching WndProc.
                if (m.Msg == 0x8003 ||	//WM_APP+3
					m.Msg == WM_KEYUP || 
					m.Msg == 0x1A 	|| //WM_SETTINGCHANGE
					m.Msg == 0x100	|| // WM_KEYDOWN
					m.Msg == WM_LBUTTONDOWN || //WM_LBUTTONDOWN
					m.Msg == WM_LBUTTONUP) //WM_LBUTTONUP
				{
					if(WndProc!=null)
						filterOut = WndProc(ref m);
				}
			}

			return filterOut;
		}

	}
}
