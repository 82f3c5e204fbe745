/*
 * Maps raw Windows CE messages into application-level events: arrow, return and an optional chosen
 * key go to the most recently registered key handler, left-button taps go to mouseDown/mouseUp as
 * screen points, and two other message types raise openTodayScreen and refreshGUI. The single
 * instance, obtained through getInstance, builds a WinProcFilter, hooks WMMessageReceived onto its
 * WndProc and registers it with ApplicationEx, so messages flow filter → WMMessageReceived →
 * subscribers. Each handler's outcome becomes the filter's return value, which decides whether the
 * message is dropped before normal dispatch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

using OpenNETCF.Windows.Forms;
using OpenNETCF.Win32;

using System.Collections;

namespace HardWareKeyHandler
{
    /// <summary>
    /// Class to handle hardware key events
    /// </summary>
	public class HardWareKeyHandler
	{
        /// <summary>
        /// Message IDs compared against m.Msg; WM_OPEN_TODAY has the same value as the literal
        /// 0x8003 tested in WinProcFilter.PreFilterMessage, so the two must change together or the
        /// message never arrives here.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_SETTINGCHANGE = 0x001A;
        private const int WM_OPEN_TODAY = 0x8003;

        /// <summary>
        /// Virtual key codes compared against the WParam of a WM_KEYDOWN message.
        /// </summary>
        private const int VK_RETURN = 0x0D;
        private const int VK_LEFT = 0x25;
        private const int VK_UP = 0x26;
        private const int VK_RIGHT = 0x27;
        private const int VK_DOWN = 0x28;

        /// <summary>
        ///  私有化构造函数， 确保只能获取实例，不能通过new方法new出对象
        /// </summary>
		private HardWareKeyHandler() 
		{
			// The hook is installed during construction, so the first getInstance call already
			// starts routing messages, even before any handler or form is set.
			procFilter = new WinProcFilter();
			string platformType = OpenNETCF.EnvironmentEx.PlatformName;
			// The name is lower-cased before comparing, so any casing of "PocketPC" matches; only
			// then does the 26 pixel tap correction apply.
			if (platformType.ToLower().Equals("pocketpc"))
				isPocketPC = true;
			procFilter.WndProc += new WinProc(WMMessageReceived);
            OpenNETCF.Windows.Forms.ApplicationEx.AddMessageFilter(procFilter);
		}		

        /// <summary>
        ///  单例成员1
        /// </summary>
		private static HardWareKeyHandler instance = null;
		
        /// <summary>
        /// 获取单例成员1
        /// </summary>
        /// <returns></returns>
		public static HardWareKeyHandler getInstance()
		{
            // 如果没有创建将会创建实例
			if (instance == null)
				instance = new HardWareKeyHandler();
			// Created lazily on the first call; every later call returns that same object and so
			// the same filter.
			return instance;
		}		
		
        /// <summary>
        /// 添加成SendMessage输出捕获list
        /// </summary>
        /// <param name="handle"></param>
		public void addToDismiss(IntPtr handle)
		{
			procFilter.addToDismissList(handle);
		}
		
        /// <summary>
        /// 添加成SendMessage输出捕获list
        /// </summary>
        /// <param name="ctrl"></param>
		public void addToDismiss(Control ctrl)
		{
			procFilter.addToDismissList(ctrl);
		}

        /// <summary>
        /// Only the top entry receives key events; pushing a new handler hides earlier ones, and
        /// null entries at the top are discarded on the next key press.
        /// </summary>
        System.Collections.Stack DelegateStack = new System.Collections.Stack();
		bool isPocketPC = false;
		bool isFullScreen = false;
		int fullScreenKey = -1;

        /// <summary>
        /// In full screen no title bar lies above the form, so taps need no 26 pixel correction.
        /// </summary>
        public void setFullScreen(bool fullScreen)
        {
            isFullScreen = fullScreen;
        }

        /// <summary>
        /// The virtual key code passed on as Keys.Zoom; -1 for none.
        /// </summary>
        public void setFullScreenKey(int key)
        {
            fullScreenKey = key;
        }

        /// <summary>
        /// 保持最近一个Delegate到栈顶
        /// </summary>
        /// <param name="Delegate"></param>
        public void RegisterEvent(KeyEventHandler Delegate)
        {
            DelegateStack.Push(Delegate);
        }

        /// <summary>
        /// 将窗体Form添加进OpenNETCF.Windows.Forms.ApplicationEx输出信息捕获对象
        /// </summary>
        /// <param name="filterForm"></param>
        public void setForm(Form filterForm)
        {
            procFilter.setHandle(filterForm);
        }

        /// <summary>
        /// 将窗体Control添加进OpenNETCF.Windows.Forms.ApplicationEx输出信息捕获对象
        /// </summary>
        /// <param name="filterControl"></param>
        public void setControl(Control filterControl)
        {
            procFilter.setHandle(filterControl);
        }

        /// <summary>
        /// openTodayScreen事件源
        /// </summary>
        public event EventHandler openTodayScreen;

        /// <summary>
        /// mouseDown事件源
        /// </summary>
        public event PointHandler mouseDown;

        /// <summary>
        /// mouseUp事件源
        /// </summary>
        public event PointHandler mouseUp;

        /// <summary>
        /// refreshGUI事件源
        /// </summary>
        public event EventHandler refreshGUI;

        /// <summary>
        /// SendMessage输出捕获对象
        /// </summary>
        private WinProcFilter procFilter;

        /// <summary>
        /// 输出处理逻辑
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        private bool WMMessageReceived(ref Microsoft.WindowsCE.Forms.Message m)//ref 引用本地变量
		{
			// True tells WinProcFilter to filter the message out so it never reaches the target
			// window.
			bool intercept = false;
			if (m.Msg == WM_KEYDOWN) 
			{		
                // Dropping null entries first lets the first non-null handler below them take over
                // instead of a null invocation.
                while (DelegateStack.Count > 0 && DelegateStack.Peek() == null)
                    DelegateStack.Pop();

                if (DelegateStack.Count > 0)
                {
                    // 取得栈顶有效方法
                   KeyEventHandler Delegate = (KeyEventHandler)DelegateStack.Peek();
                    // Keys other than the four arrows, return and the full-screen key leave
                    // intercept false, so the message still reaches the focused window.
                    switch (m.WParam.ToInt32())
                    {

                        #region 几个主要控制按键

                        case VK_LEFT:
                            Delegate(null, new KeyEventArgs(Keys.Left));
                            intercept = true;
                            break;

                        case VK_UP:
                            Delegate(null, new KeyEventArgs(Keys.Up));
                            intercept = true;
                            break;
                        case VK_RIGHT:
                            Delegate(null, new KeyEventArgs(Keys.Right));
                            intercept = true;
                            break;
                        case VK_DOWN:
                            Delegate(null, new KeyEventArgs(Keys.Down));
                            intercept = true;
                            break;

                        #endregion
                        case VK_RETURN:
                            // Return is reported as Keys.Select, not Keys.Enter.
                            Delegate(null, new KeyEventArgs(Keys.Select));
                            intercept = true;
                            break;
                        default:
                            // Tested only after the fixed cases, so a full-screen key equal to
                            // 0x0D or an arrow code still produces Select or the arrow, never
                            // Zoom.
                            if (m.WParam.ToInt32() == fullScreenKey)
                            {
                                Delegate(null, new KeyEventArgs(Keys.Zoom));
                                intercept = true;
                            }
                            break;
                    }
                }
            }
            else
            {// 非 WM_KEYDOWN 捕获，键盘之外的处理
                switch( m.Msg )
                {
                    case	WM_LBUTTONDOWN:
                        // LParam packs the client coordinate as two signed 16-bit words; on a
                        // little-endian device bytes 0–1 give x and 2–3 give y, e.g. 0x00320014
                        // yields x=20, y=50.
                        byte[] byDwn = BitConverter.GetBytes((uint)(int)m.LParam );
                        int xDwn = BitConverter.ToInt16(byDwn,0);
                        int yDwn = BitConverter.ToInt16( byDwn, 2);

                        // Adding the window's origin turns client coordinates into screen
                        // coordinates; with the window at (0,26) the point (20,50) becomes
                        // (20,76).
                        Rectangle rectangle = Win32Window.GetWindowRect(m.HWnd);
                        xDwn += rectangle.X;
                        yDwn += rectangle.Y;
                        // Removes the title bar height on a non-full-screen Pocket PC, so (20,76)
                        // is reported as (20,50).
                        if (isPocketPC && !isFullScreen)
                            yDwn -= 26;				
                        if (mouseDown != null)
                        {
                            Point point = new Point(xDwn, yDwn);
                            // The subscriber's return value decides interception; with no
                            // subscriber the tap passes through unchanged.
                            intercept = mouseDown(point);
                        }
                        break;
                    
                    // Same decoding and correction as the button-down case, reported through
                    // mouseUp.
                    case	WM_LBUTTONUP:
                        byte[] byUp = BitConverter.GetBytes( (uint)(int) m.LParam);
                        int xUp = BitConverter.ToInt16(byUp,0);
                        int yUp = BitConverter.ToInt16( byUp, 2);

                        Rectangle rectangle2 = Win32Window.GetWindowRect(m.HWnd);
                        xUp += rectangle2.X;
                        yUp += rectangle2.Y;
                        if (isPocketPC && !isFullScreen)
                            yUp -= 26;	

                        if (mouseUp != null)
                        {
                            Point pointUp = new Point(xUp, yUp);
                            intercept = mouseUp(pointUp);
                        }
                        break;

                    case	WM_OPEN_TODAY:
                        // Intercepted even when nobody subscribes to openTodayScreen.
                        intercept = true;
                        if (openTodayScreen != null)
                            openTodayScreen(null, null);
                        break;
                }


                // Handled after the switch and forces intercept to false, so every window still
                // sees the setting change after refreshGUI runs.
                if (m.Msg == WM_SETTINGCHANGE)
                {
                    intercept = false;
                    if (refreshGUI != null)
                        refreshGUI(null, null);
                }
             
			}
			// Any key-down with no handler on the stack, and any other key, returns false and is
			// delivered normally.
			return intercept;
		}
	}

    /// <summary>
    /// Additional hardware key button types
    /// </summary>
    public enum HardwareButton
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        Center = 4,
    }

    /// <summary>
    /// Delegate handling screen points
    /// </summary>
    public delegate bool PointHandler(Point point);
	
}
