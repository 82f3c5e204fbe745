/*
 * Hosts a titled navigation view: a title panel across the top and, below it, a container panel
 * that holds either the wrapped inner control or a table-of-contents view, toggled by switchTOC.
 * Key presses (SendKey) and taps (SendMouseDown) move a selected state between the title and the
 * content. They pass the smart focus down to the inner control or TOC and raise unhandled
 * directions through MoveRequest. Layout is recomputed from the margins and the current title
 * height whenever the title collapses, expands or the control is resized. Action images are static
 * and shared by all instances, and nested NavigationControls contribute their actions and language
 * updates recursively.
 */
namespace GUILibrary
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;
	using Utils2003;
	using Utils;

	/// <summary>
	/// Subclasses fill the TOC by overriding fillTOC and supply content through setNextControl.
	/// Several methods here dereference innerControl without a check, so they expect setNextControl
	/// to have run first.
	/// </summary>
	public abstract class NavigationControl : IEvvaroSmartControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// the default size of the title when it's selected
		/// </summary>
		private Size pnlTitleDefaultSize;

		/// <summary>
		/// Created once in the constructor and moved in and out of ctrlContainter by switchTOC
		/// rather than recreated.
		/// </summary>
		protected TOC toc;
		private string m_Title;
		protected Panel pnlTitle;
		/// <summary>
		/// Holds at most one child, either innerControl or toc, because every path that adds one
		/// clears the container first; isTocVisible tells them apart by membership.
		/// </summary>
		private Panel ctrlContainter;
		private IEvvaroSmartControl innerControl;

		/// <summary>
		/// Actions registered at this level through addAction; getLeftMenuAction and getActions
		/// combine them with the actions of nested controls.
		/// </summary>
		private ArrayList actionArray = new ArrayList();
		private bool m_AutoHideTitle = true;
		/// <summary>
		/// Inset of the drawn navigation buttons; the title hit area in SendMouseDown also extends
		/// twice this value below the title height.
		/// </summary>
		protected int titleSelectedBorderWidth = 2;

		/// <summary>
		/// Static, filled by loadImage and shared by every instance.
		/// </summary>
		protected static System.Drawing.Image backImg;
		protected static System.Drawing.Image upImg;
		protected static System.Drawing.Image nextImg;	
		protected static System.Drawing.Image imgRefresh;
		protected static System.Drawing.Image imgStream;
		protected static System.Drawing.Image imgPlayBlue;
		protected static System.Drawing.Image imgPlayGreen;
		protected static System.Drawing.Image imgNextVista;
		protected static System.Drawing.Image imgBackVista;
		protected static System.Drawing.Image imgDogIt;
		protected static System.Drawing.Image imgEmail;
		protected static System.Drawing.Image imgWeb;
		protected static System.Drawing.Image imgBlog;
		protected static System.Drawing.Image imgClose;
		protected static System.Drawing.Image imgSave;
		protected static System.Drawing.Image imgOK;
		protected static System.Drawing.Image imgLoading;
		protected static System.Drawing.Image imgFailed;
		protected static System.Drawing.Image imgBuy;
		protected static System.Drawing.Image imgSetBackground;
		public static System.Drawing.Image imgHot;
		
		//Title size infos
		private int titleHeight=20;//titleHeight
		/// <summary>
		/// Used only when focus enters the title and the EnlargeTitleBar setting is on; for
		/// example, a DPI ratio of 1.5 gives 45.
		/// </summary>
		private int titleSelectedHeight=(int)(30*DpiHelper.getRatio());
		public int TitleHeight
		{
			get { return titleHeight;}
			// The value is stored unscaled, unlike the constructor's default, which is multiplied
			// by the DPI ratio. initPnlTitle runs first so the new default size is recorded before
			// the container is laid out below it.
			set
			{
				titleHeight=value;
				initPnlTitle();
				setContainerSize();
				refreshTitle();
			}
		}

		//Title Font and colors
		private Color titleForeColor=Color.White;
		private Color titleBackColor=Color.White;
		private Font titleFont=new Font( FontFamily.GenericSerif,9,FontStyle.Regular );
		/// <summary>
		/// Captured during construction, so CustomInvokeRequired compares each caller against the
		/// thread that built the instance.
		/// </summary>
		private readonly System.Threading.Thread FormThread=System.Threading.Thread.CurrentThread;
		private bool showUpArrow=true;
		private Color m_SelectedControlColor = Color.FromArgb(245, 197, 1);

		private int m_TopMargin=0;
		private int m_BottomMargin=0;
		private int m_LeftMargin=0;
		private int m_RightMargin=0;
		/// <summary>
		/// Title means keys are handled by this control's title buttons; Item means they go to
		/// whatever the container currently holds.
		/// </summary>
		protected SelectedControl selected=SelectedControl.Title;
		private bool m_AlwayDisplayNavigationHelper=false;

		public bool AutoHideTitle
		{
			get
			{
				return m_AutoHideTitle;
			}
			set
			{
				m_AutoHideTitle = value;
			}
		}
		/// <summary>
		/// While the TOC is shown, only its left actions are returned, and only if it holds smart
		/// focus, otherwise the result is empty. Otherwise this level's actions come first,
		/// followed by those of a nested NavigationControl.
		/// </summary>
		public virtual ActionEntry[] getLeftMenuAction()
		{
			ArrayList arrAction=new ArrayList();
			if(isTocVisible())
			{
				if(toc.gotSmartFocus())	arrAction.AddRange(toc.getLeftActions());
			}
			else 
			{
				arrAction.AddRange(actionArray);
				if(typeof(NavigationControl).IsAssignableFrom(innerControl.GetType()))
				{
					arrAction.AddRange(((NavigationControl)innerControl).getLeftMenuAction());
				}
			}
			return (ActionEntry[]) arrAction.ToArray(typeof(ActionEntry));
		}

		protected void clearActions()
		{
			actionArray.Clear();
		}

		protected void addAction(ActionEntry entry)
		{
			actionArray.Add(entry);
		}

		/// <summary>
		/// Builds its list in the opposite order to getLeftMenuAction: the nested control's actions
		/// first, then this level's. A null innerControl contributes nothing.
		/// </summary>
		public ActionEntry[] getActions()
		{
			ArrayList arrAction=new ArrayList();
			
			if(innerControl!=null && typeof(NavigationControl).IsAssignableFrom(innerControl.GetType()))
			{
				arrAction.AddRange(((NavigationControl)innerControl).getActions());
			}

			arrAction.AddRange(actionArray);
			
			return (ActionEntry[]) arrAction.ToArray(typeof(ActionEntry));
		}

		/// <summary>
		/// Errors are only logged and never rethrown, so callers must tolerate image fields that
		/// stay null.
		/// </summary>
		public static void loadImage()  
		{
			try
			{
				try
				{
					
				
					// Images are looked up under the base name GUILibrary.ActionItems in the
					// assembly that defines ChannelView.
					System.Resources.ResourceManager resourceManager = 
						new System.Resources.ResourceManager("GUILibrary.ActionItems", typeof(ChannelView).Assembly);
		
					// load images
					imgNextVista = ((System.Drawing.Image)(resourceManager.GetObject("nextVista")));
					imgStream=((System.Drawing.Image)(resourceManager.GetObject("stream")));
					imgPlayBlue=((System.Drawing.Image)(resourceManager.GetObject("playblue")));
					imgPlayGreen=((System.Drawing.Image)(resourceManager.GetObject("playgreen")));

					imgBackVista = ((System.Drawing.Image)(resourceManager.GetObject("backVista")));

					imgDogIt = ((System.Drawing.Image)(resourceManager.GetObject("dogit")));
					imgRefresh = ((System.Drawing.Image)(resourceManager.GetObject("close")));
					imgEmail = ((System.Drawing.Image)(resourceManager.GetObject("email")));
					imgWeb = ((System.Drawing.Image)(resourceManager.GetObject("web")));
					imgBlog = ((System.Drawing.Image)(resourceManager.GetObject("blog")));
					imgClose = ((System.Drawing.Image)(resourceManager.GetObject("close")));
					imgSave = ((System.Drawing.Image)(resourceManager.GetObject("save")));
					backImg = ((System.Drawing.Image)(resourceManager.GetObject("FlecheGaucheChannel")));
					imgOK = ((System.Drawing.Image)(resourceManager.GetObject("ok")));
					imgLoading = ((System.Drawing.Image)(resourceManager.GetObject("downloading")));
					imgFailed = ((System.Drawing.Image)(resourceManager.GetObject("failed")));
					upImg = ((System.Drawing.Image)(resourceManager.GetObject("FlecheUpChannel")));
					nextImg = ((System.Drawing.Image)(resourceManager.GetObject("FlecheDroiteChannel")));
					imgBuy = ((System.Drawing.Image)(resourceManager.GetObject("buy")));
					imgSetBackground = ((System.Drawing.Image)(resourceManager.GetObject("setBackground")));
					imgHot = ((System.Drawing.Image)(resourceManager.GetObject("hot")));
				}
				catch(Exception ex)
				{
					// A failure stops the remaining assignments. If imgNextVista is still null
					// afterwards, the next constructed instance tries loading again.
					DebugLogger.getInstance().writeLine("Error loading image from ressource : "+ex);
				}
			}
			catch(System.TypeLoadException ex)
			{
				DebugLogger.getInstance().writeLine("Error loading image from ressource (ressource typeload) : "+ex);
			}
		
		}

		/// <summary>
		/// The base version only forwards to a nested NavigationControl; overrides add their own
		/// text updates.
		/// </summary>
		public virtual void updateLanguage()
		{
			if(innerControl!=null && typeof(NavigationControl).IsAssignableFrom(innerControl.GetType()))
				((NavigationControl)innerControl).updateLanguage();
		}

		public override event MoveHandler MoveRequest;
		/// <summary>
		/// Acts only in auto-hide mode. It restores the recorded default size if the title was
		/// collapsed to zero, then re-lays out the title width and the container.
		/// </summary>
		private void showTitle()
		{
			if(m_AutoHideTitle)
			{
				if(pnlTitle.Height==0) 
					pnlTitle.Size=pnlTitleDefaultSize;
				refreshTitle();
			}
		}

		// initialisation

		private void setContainerSize()
		{
			// The container fills the area left by the margins and the title. For example, a
			// 240x320 control with a 20-pixel title and no margins gives a 240x300 container at
			// (0,20). It is assigned only when the size differs, to avoid redundant layout.
			if(ctrlContainter.Size.Width!=Width-m_LeftMargin-m_RightMargin || ctrlContainter.Size.Height!=Height-pnlTitle.Height-m_TopMargin-m_BottomMargin)
			{
				ctrlContainter.Size=new Size(Width-m_LeftMargin-m_RightMargin ,Height-pnlTitle.Height-m_TopMargin-m_BottomMargin);
			}
			// The children are resized only on a mismatch, so repeated layout passes do not
			// cascade into further setSize calls.
			if(innerControl!=null)
				if(innerControl.Width!=ctrlContainter.Width || innerControl.Height!=ctrlContainter.Height )
					innerControl.setSize(ctrlContainter.Size.Width,ctrlContainter.Size.Height);
			if(toc!=null)
				if(toc.Width!=ctrlContainter.Width || toc.Height!=ctrlContainter.Height )
					toc.setSize(ctrlContainter.Size.Width,ctrlContainter.Size.Height);
			
			// Keeps the container directly under the title, so collapsing the title to height 0
			// moves the content up to the top margin.
			if(ctrlContainter.Location.X!=m_LeftMargin ||  ctrlContainter.Location.Y!=pnlTitle.Height+m_TopMargin)
			ctrlContainter.Location=new Point(m_LeftMargin,pnlTitle.Height+m_TopMargin);			
		}
		/// <summary>
		/// Closes the TOC first so the inner control is back in the container, then collapses the
		/// title and forwards focus down the chain.
		/// </summary>
		public override void FocusInner()
		{
			EnsureTocIsNotVisible();
			RemoveSmartFocusRecursive();
			hideTitle();
			selected=SelectedControl.Item;
			pnlTitle.Invalidate();
			innerControl.FocusInner();
		}
		/// <summary>
		/// In auto-hide mode the title collapses to height 0 but never while the TOC is shown.
		/// Without auto-hide it is only restored to its default height, which undoes an enlarged
		/// title.
		/// </summary>
		protected void hideTitle()
		{
			if(m_AutoHideTitle)
			{
				if(!isTocVisible() && pnlTitle.Height!=0)
				{
					pnlTitle.Size=new Size(pnlTitle.Width,0);
					setContainerSize();
				}
			}
			else
				if(pnlTitle.Height!=pnlTitleDefaultSize.Height)
				{
					pnlTitle.Height=pnlTitleDefaultSize.Height;
					refreshContainter();
				}
		}

		/// <summary>
		/// Unlike setContainerSize, this assigns unconditionally. When the title panel is hidden
		/// its height is ignored and the inner control is placed at the container origin.
		/// </summary>
		public void setTitleAndContainerSize()
		{
			//title visible
			if(pnlTitle.Visible)
			{
				ctrlContainter.Size=new Size(Width-m_LeftMargin-m_RightMargin ,Height-pnlTitle.Height-m_TopMargin-m_BottomMargin);
				if(innerControl!=null)
					innerControl.setSize(ctrlContainter.Size.Width,ctrlContainter.Size.Height);
				ctrlContainter.Location=new Point(m_LeftMargin,pnlTitle.Height+m_TopMargin);			
			}
			else //no title
			{
				ctrlContainter.Size=new Size(Width-m_LeftMargin-m_RightMargin ,Height-m_TopMargin-m_BottomMargin);
				ctrlContainter.Location=new Point(m_LeftMargin,m_TopMargin);
				if(innerControl!=null)
				{
					innerControl.setSize(ctrlContainter.Size.Width,ctrlContainter.Size.Height);
					innerControl.Location=new Point(0,0);
				}
			}
		}
		/// <summary>
		/// Returns whether the key was consumed. Any exception is swallowed and reported as not
		/// handled.
		/// </summary>
		public override bool SendKey(MoveDirection direction)
		{
			try
			{
				bool done=false;
			
				switch(selected)
				{
					case SelectedControl.Title:
						switch (direction)
						{
							case MoveDirection.Down:
								done=true;
								// Moves selection into the content and gives smart focus to
								// whichever child the container holds. The title is collapsed only
								// for the inner control, not for the TOC.
								if(ctrlContainter.Controls.Contains(innerControl))
								{		
									hideTitle();
					
									selected=SelectedControl.Item;

									removeSmartFocus();

									innerControl.giveSmartFocus();
									pnlTitle.Invalidate();
								}
								else if(ctrlContainter.Controls.Contains(toc))
								{
									RemoveSmartFocusRecursive();
									toc.giveSmartFocus();
									selected=SelectedControl.Item;
									pnlTitle.Invalidate();
								}
				
								break;
							// Left and Right raise getPrevious and getNext but leave done false,
							// so the caller still sees the key as unhandled.
							case MoveDirection.Left:
								if(getPrevious!=null)
									getPrevious(null,null);
								break;
							// Center toggles between the TOC and the inner control.
							case MoveDirection.Center:
								switchTOC();
								done=true;
								break;
							case MoveDirection.Right:
								if(getNext!=null)
									getNext(null,null);
								break;
							// Up and any other direction are raised to the parent through
							// MoveRequest.
							default:
								done=true;
								if(MoveRequest!=null)
									MoveRequest(direction);
								break;
						}
						break;
					case SelectedControl.Item:
						// In Item mode the key goes to the child, which first receives smart focus
						// if it lacks it. This control gives up its own focus so that only one
						// level holds it.
						if(ctrlContainter.Controls.Contains(innerControl))
							if(innerControl!=null)
							{
								removeSmartFocus();

								if(!innerControl.gotSmartFocus())
									innerControl.giveSmartFocus();
								
								done=innerControl.SendKey(direction);
							}
							else
								switch (direction)
								{
									case MoveDirection.Up:
								
										done=true;
										giveSmartFocus();
										showTitle();
					
										//	Afficher Content
										selected=SelectedControl.Title;
										break;
									case MoveDirection.Center:
										switchTOC();
										break;

									default:
										done=true;
										if(MoveRequest!=null)
											MoveRequest(direction);
										break;
								}
						else if(ctrlContainter.Controls.Contains(toc))
						{
					
							removeSmartFocus();
							if(!toc.gotSmartFocus())
								toc.giveSmartFocus();
							done=toc.SendKey(direction);

						}
	
						break;
				}

				return done;
			}
			catch
			{
				return false;
			}
		}
		protected bool CustomInvokeRequired()
		{
			if (FormThread.Equals(System.Threading.Thread.CurrentThread))
				return false;
			else
				return true;
		}
		public void hideUpArrow()
		{
			showUpArrow=false;
		}
		protected bool isTocVisible()
		{
			bool visible=false;
			if(ctrlContainter.Controls.Contains(toc))
			{
				visible=true;
			}
			return visible;
		}
		/// <summary>
		/// Toggles the container between the TOC and the inner control. Each step of opening the
		/// TOC has its own try block, so one failing step is logged and the rest still run.
		/// </summary>
		public void switchTOC()
		{
			try
			{
				if(!isTocVisible())
				{
					try
					{
						ctrlContainter.Controls.Clear();
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error cleaning inner controls : "+ex);
					}

						
					try
					{
						ctrlContainter.Controls.Add(toc);
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error adding toc to inner control : "+ex);					
					}

					try
					{
						toc.Clear();
					
						try
						{
							fillTOC();
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error filling toc from nc : "+ex);
						}

						try
						{
							// Must come before toc.giveSmartFocus, because
							// RemoveSmartFocusRecursive also strips the TOC's focus.
							RemoveSmartFocusRecursive();
						}
						catch(Exception ex)
						{
							DebugLogger.getInstance().writeLine("Error removing smartfocus from switchToc: "+ex);
						}
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error clearing toc: "+ex);
					}

					try
					{
						toc.giveSmartFocus();

						// The TOC is sized to the current container, which is not recomputed here.
						toc.setSize(ctrlContainter.Size.Width,ctrlContainter.Size.Height);

						// Started here and stopped only when the TOC is closed again in the branch
						// below.
						toc.startStatusMonitor();
					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error switchToc1 : "+ex);
					}
					
					
					try
					{
						selected=SelectedControl.Item;

						pnlTitle.Invalidate();


					}
					catch(Exception ex)
					{
						DebugLogger.getInstance().writeLine("Error invalidating pnl title : "+ex);
					}

				}
				else
				{
					
					// Closing the TOC puts the inner control back at container size, with focus on
					// this control's title through giveSmartFocus.
					ctrlContainter.Controls.Clear();
					toc.removeSmartFocus();

					toc.stopStatusMonitor();

					ctrlContainter.Controls.Add(innerControl);
					innerControl.setSize(ctrlContainter.Width,ctrlContainter.Height);
					innerControl.removeSmartFocus();
					giveSmartFocus();

				}
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("General error switchToc : "+ex);
			}
		}
		/// <summary>
		/// Returns the deepest control holding smart focus. If innerControl is null or throws, the
		/// error is logged and innerControl is returned.
		/// </summary>
		public override IEvvaroSmartControl getCurrentControl()
		{
			try
			{
				if(m_HaveSmartFocus)
					return this;
				else
					return innerControl.getCurrentControl();
			}
			catch(Exception ex)
			{
				DebugLogger.getInstance().writeLine("Error get current control : "+ex);
				return innerControl;
			}
		}
		/// <summary>
		/// True if this control holds focus; otherwise the answer comes from whichever child the
		/// container currently holds.
		/// </summary>
		public override bool gotSmartFocus()
		{
			bool got=false;
			if(!m_HaveSmartFocus)
			{
				if(ctrlContainter.Controls.Contains(innerControl))
				{
					if (innerControl != null)
					{
						got=innerControl.gotSmartFocus();
					}
				}
				else if(ctrlContainter.Controls.Contains(toc))
				{
					if(toc!=null)
						got=toc.gotSmartFocus();
				}
			}
			else
				got=true;
			return got;
		}
		public override event System.EventHandler getNext;
		public override event System.EventHandler getPrevious;

		public void setSelectedColor(Color selectedColor)
		{
			m_SelectedControlColor = selectedColor;
		}

		
		public virtual void fillTOC()
		{
			//  nothing ...
		}


		
		public virtual IEvvaroSmartControl getInnerControl()
		{
			return  innerControl;
		}

		public bool tocContainDuplicateChannel()
		{
			return toc.isThereADuplicateChannel();
		}

		/// <summary>
		/// Takes effect immediately, because refreshContainter re-lays out the container with the
		/// new margins.
		/// </summary>
		public void setMargin(int topMargin,int bottomMargin,int leftMargin,int rightMargin)
		{
			m_TopMargin=topMargin;
			m_BottomMargin=bottomMargin;
			m_LeftMargin=leftMargin;
			m_RightMargin=rightMargin;
			refreshContainter();
		}

		public string getTitle()
		{
			return m_Title;	
		}

		/// <summary>
		/// Always applies a fixed dark blue background and white text.
		/// </summary>
		public void setTitle(string title)
		{
			m_Title=title;
			titleBackColor=Color.FromArgb(24,65,153);
			pnlTitle.BackColor=Color.FromArgb(24,65,153);
			titleForeColor=Color.White;
			pnlTitle.Invalidate();
		}
		
		/// <summary>
		/// The exact type comparison means only a ChannelView instance is recursed into, not
		/// subclasses of it.
		/// </summary>
		public virtual void reloadMUI() 
		{
			if (toc != null) toc.loadMUI();
			if (innerControl != null && innerControl.GetType() == typeof(ChannelView))
				((NavigationControl)innerControl).reloadMUI();
		} 

		public void setTitle(string title,Color backColor,Color titleColor)
		{
			// Strips a single leading backslash, so "\News" is shown as "News".
			if(title.StartsWith("\\"))//Channel Title
				title=title.Substring(1);
			m_Title=title;
			titleBackColor=backColor;
			pnlTitle.BackColor=backColor;
			titleForeColor=titleColor;
			pnlTitle.Invalidate();
		}
	
		/// <summary>
		/// Replaces the container contents with the new control and subscribes to its MoveRequest,
		/// so its Up presses return focus to this title.
		/// </summary>
		public void setNextControl(IEvvaroSmartControl newControl)
		{
			ctrlContainter.Controls.Clear();
			ctrlContainter.Controls.Add(newControl);
			innerControl=newControl;
			innerControl.MoveRequest+=new MoveHandler(innerControl_MoveRequest);
		}
		
		/// <summary>
		/// Clears focus from the whole subtree, then selects the title. The enlargement is applied
		/// after RemoveSmartFocusRecursive, which otherwise resets the title to its default height.
		/// </summary>
		public override void giveSmartFocus()
		{
			RemoveSmartFocusRecursive();
			selected=SelectedControl.Title;
			showTitle();
			if( Evvaro.ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar )
				pnlTitle.Height = titleSelectedHeight;
			refreshContainter();
			base.giveSmartFocus();
			pnlTitle.Invalidate();
		}
		protected void EnsureTocIsVisible()
		{
			if(!ctrlContainter.Controls.Contains(toc))
				switchTOC();
		}
		protected void EnsureTocIsNotVisible()
		{
			if(ctrlContainter.Controls.Contains(toc))
				switchTOC();
		}
		/// <summary>
		/// Up from the content brings focus back to this title. Other directions are passed on to
		/// the parent unchanged.
		/// </summary>
		protected void innerControl_MoveRequest(MoveDirection direction)
		{
			if(direction==MoveDirection.Up)
			{
				giveSmartFocus();
				innerControl.RemoveSmartFocusRecursive();
			}
			else
				if(MoveRequest!=null)
					MoveRequest(direction);
		}
		/// <summary>
		/// refreshTitle stretches the title to the new width and re-lays out the container.
		/// </summary>
		public override void setSize(int width,int height)
		{
			Size=new Size(width,height);
			refreshTitle();
		}
		/// <summary>
		/// Records the panel size as the default that showTitle, hideTitle and
		/// RemoveSmartFocusRecursive restore.
		/// </summary>
		private void initPnlTitle()
		{
			pnlTitle.Height=titleHeight;
			pnlTitleDefaultSize=pnlTitle.Size;
		}
		private void refreshTitle()
		{
			pnlTitle.Width=Width;
			refreshContainter();
		}
		private void refreshContainter() 
		{
			if (ctrlContainter != null)
				setContainerSize(); 
		}
		/// <summary>
		/// pnlTitle and toc are created before ctrlContainter, but showTitle runs last, so the
		/// first layout pass finds every panel in place.
		/// </summary>
		public NavigationControl( Evvaro.FolderController fController ):base()
		{
			// The action images are shared by every view and loaded by the first one.
			if (imgNextVista == null)
				loadImage();
			InitializeComponent();
			pnlTitle=new Panel();
			toc=new TOC(fController);
			toc.refillRequest+=new System.EventHandler(toc_refillRequest);
			toc.TocNodeClicked+=new TocNode(toc_TocNodeClicked);
			toc.MoveRequest+=new MoveHandler(toc_MoveRequest);
			pnlTitle.Paint+=new PaintEventHandler(pnlTitle_Paint);
			pnlTitle.Location=new Point(0,0);

			// Scaled before initPnlTitle so the recorded default size uses the DPI-adjusted
			// height; for example, 20 at a ratio of 1.5 becomes 30.
			this.titleHeight=(int)(this.titleHeight*DpiHelper.getRatio());

			Controls.Add(pnlTitle);
			ctrlContainter=new Panel();
			Controls.Add(ctrlContainter);
			initPnlTitle();
			showTitle();
		}

		/// <summary>
		/// Also restores a visible but enlarged title to its default height. A collapsed title
		/// stays at 0.
		/// </summary>
		public override void RemoveSmartFocusRecursive()
		{
			removeSmartFocus();
			if(pnlTitle.Height!=0 )
			{
				pnlTitle.Height=pnlTitleDefaultSize.Height;
				refreshContainter();
			}
			toc.removeSmartFocus();
			innerControl.RemoveSmartFocusRecursive();
		}

		private bool isCenterEnabled = true;
		public void DisableCenterClick(){isCenterEnabled = false;}
		/// <summary>
		/// Returns whether the tap was consumed. Taps on the title act as the navigation buttons;
		/// taps below it select and forward to the content.
		/// </summary>
		public virtual bool SendMouseDown(System.Drawing.Point point)
		{
			bool done = false;
			// The title is hit only while visible. With a 20-pixel title and a border of 2, any Y
			// below 24 counts.
			if((point.Y < (pnlTitle.Height+(titleSelectedBorderWidth*2))) && pnlTitle.Height > 0)
			{
				done = true;
				if(m_HaveSmartFocus)
				{
					// traiter click title toolbar :
					if(point.X < (NavigationControl.largeButtonWidth) )
					{	
						// The left large-button width covers two small buttons. X below 40
						// (scaled) means back, and the next 40 means up, which is ignored after
						// hideUpArrow.
						if (point.X < NavigationControl.smallButtonWidth)
							SendKey(MoveDirection.Left);
						else if(showUpArrow && MoveRequest!=null)
							MoveRequest(MoveDirection.Up);
					}
					else if( point.X < Width-NavigationControl.largeButtonWidth)
					{

						// Everything between the two edge zones is Center, unless
						// DisableCenterClick was called; the right edge zone is Right.
						if (isCenterEnabled)
							SendKey(MoveDirection.Center);
					}
					else
						SendKey(MoveDirection.Right);
				}
				else
				{
					// An unfocused title only takes focus on the first tap; its buttons respond
					// from the next tap on.
					giveSmartFocus();
				}
			}
			else
			{
				selected=SelectedControl.Item;
				if(isTocVisible())
				{
					// A tap on a TOC that already has focus is left unconsumed.
					if(toc.gotSmartFocus())
					{
					}
					else
					{
						RemoveSmartFocusRecursive();
						toc.giveSmartFocus();
						done=true;
						pnlTitle.Invalidate();
					}
				}
				else 
				{
					if(typeof(NavigationControl).IsAssignableFrom(innerControl.GetType()))
					{
						removeSmartFocus();
						// Translates into container coordinates; with the container at (0,20), a
						// tap at (50,100) becomes (50,80).
						Point p=new Point(point.X - ctrlContainter.Location.X,point.Y - ctrlContainter.Location.Y);
						hideTitle();
						done = ((NavigationControl)innerControl).SendMouseDown(p);
					}
					else if(typeof(SmartWebbrowser).IsAssignableFrom(innerControl.GetType()))
					{
						removeSmartFocus();
						Point p=new Point(point.X - ctrlContainter.Location.X,point.Y - ctrlContainter.Location.Y);
						hideTitle();
						pnlTitle.Invalidate();
						// A web browser child receives the point through SendMouseMove, not
						// SendMouseDown.
						done = ((SmartWebbrowser)innerControl).SendMouseMove(p);
					}
					else if(typeof(ConfigMenu).IsAssignableFrom(innerControl.GetType()))
					{
						removeSmartFocus();
						Point p=new Point(point.X - ctrlContainter.Location.X,point.Y - ctrlContainter.Location.Y);
						((ConfigMenu)innerControl).SendMouseDown(p);
						// A ConfigMenu tap always counts as consumed. Other inner control types
						// leave done false.
						done = true;
					}
				}
			}
			return done;
		}

		private void toc_refillRequest(object sender, System.EventArgs e)
		{
			fillTOC();
		}

		protected virtual  void toc_TocNodeClicked(TreeNode clickedNode)
		{
			EnsureTocIsNotVisible();
			FocusInner();
		}

		private void toc_MoveRequest(MoveDirection direction)
		{
			if(direction==MoveDirection.Up)
			{
				giveSmartFocus();
				showTitle();
				toc.removeSmartFocus();
	
				//	Afficher Content
				selected=SelectedControl.Title;
			}
			else if(MoveRequest!=null)
				MoveRequest(direction);
		}
		
		/// <summary>
		/// Computed once from the DPI ratio when the type initialises; these widths define both the
		/// drawn buttons and the hit zones in SendMouseDown.
		/// </summary>
		private static int smallButtonWidth =(int)(40*DpiHelper.getRatio());
		private static int largeButtonWidth =(int)(80*DpiHelper.getRatio());

		private void DrawNavigationHelper(Graphics graph)
		{
			// The back and up buttons sit side by side at the left, and next sits at the right
			// edge. All three are inset by the border on each side.
			Rectangle leftSmallRect=new Rectangle(titleSelectedBorderWidth,titleSelectedBorderWidth,smallButtonWidth,pnlTitle.Height-titleSelectedBorderWidth-titleSelectedBorderWidth);
			Rectangle upSmallRect=new Rectangle(leftSmallRect.Right,titleSelectedBorderWidth,smallButtonWidth,pnlTitle.Height-titleSelectedBorderWidth-titleSelectedBorderWidth);
			Rectangle nextLargeRect=new Rectangle(pnlTitle.Width-largeButtonWidth-titleSelectedBorderWidth,titleSelectedBorderWidth,largeButtonWidth,pnlTitle.Height-titleSelectedBorderWidth-titleSelectedBorderWidth);
			ImageAttributes imgAttr = new ImageAttributes();
			// Pixels of this single key color are drawn transparent.
			imgAttr.SetColorKey(Color.FromArgb(255,80,191), Color.FromArgb(255,80,191) ); 
			graph.FillRectangle(new SolidBrush(titleBackColor),leftSmallRect.Left,upSmallRect.Top,nextLargeRect.Right,nextLargeRect.Height);
			graph.DrawImage(backImg,leftSmallRect,0,0,backImg.Width,backImg.Height,GraphicsUnit.Pixel,imgAttr);
			if(showUpArrow)
				graph.DrawImage(upImg,upSmallRect,0,0,upImg.Width,upImg.Height,GraphicsUnit.Pixel,imgAttr);
			graph.DrawImage(nextImg,nextLargeRect,0,0,nextImg.Width,nextImg.Height,GraphicsUnit.Pixel,imgAttr);
		}

		private void pnlTitle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			bool helperDone=false;
			if (m_AlwayDisplayNavigationHelper)
			{
				DrawNavigationHelper(e.Graphics);
				helperDone=true;
			}

			// The highlight color and the navigation buttons appear only when the title is
			// selected and this control holds smart focus; otherwise the title is drawn on its
			// plain background.
			if(selected==SelectedControl.Title && m_HaveSmartFocus)
			{
				pnlTitle.BackColor=m_SelectedControlColor;

				if(!helperDone)
					DrawNavigationHelper(e.Graphics);

				SizeF size =e.Graphics.MeasureString(m_Title,titleFont);
				Point p=GetLocationFromContentAlignment(OpenNETCF.Drawing.ContentAlignment.MiddleCenter,size,new Rectangle(0,0,pnlTitle.Width,pnlTitle.Height));				
				e.Graphics.DrawString(m_Title,titleFont,new SolidBrush(titleForeColor) ,p.X,p.Y);
			}
			else
			{
				pnlTitle.BackColor=titleBackColor;
				SizeF size =e.Graphics.MeasureString(m_Title,titleFont);
				Point p=GetLocationFromContentAlignment(OpenNETCF.Drawing.ContentAlignment.MiddleCenter,size,new Rectangle(0,0,pnlTitle.Width,pnlTitle.Height));	
				e.Graphics.DrawString(m_Title,titleFont,new SolidBrush(titleForeColor) , p.X,p.Y);
			}
		}
		/// <summary>
		/// Converts a nine-way alignment into the top-left point for content of the given size
		/// inside clipRect. It clamps negative positions to 0 so oversized text starts at the clip
		/// edge.
		/// </summary>
		private static Point GetLocationFromContentAlignment(OpenNETCF.Drawing.ContentAlignment alignment,SizeF contentSize, Rectangle clipRect)
		{
			byte n = 0;
			Point location = Point.Empty;
			// Calculate vertical placement
			if (((int)alignment & 0x0F00) > 0)
			{
				location.Y = (int)(clipRect.Height - contentSize.Height);
				n = (byte)((int)alignment >> 8);
			}
			else if (((int)alignment & 0x00F0) > 0)
			{
				location.Y = (int)((clipRect.Height / 2F) - (contentSize.Height / 2F));
				n = (byte)((int)alignment >> 4);
			}
			else if (((int)alignment & 0x000F) > 0)
			{
				location.Y = 0;
				n = (byte)((int)alignment);
			}


			// Calculate horizontal placement
			if ((n & 2) > 0)
			{
				location.X = (int)((clipRect.Width / 2F) - (contentSize.Width / 2F));
			}
			else if ((n & 1) > 0)
			{
				location.X = 0;
			}
			else if ((n & 4) > 0)
			{
				location.X = (int)(clipRect.Width - contentSize.Width);
			}

			if (location.X < 0)
			{
				location.X = 0;
			}

			if (location.Y < 0)
			{
				location.Y = 0;
			}

			// Offsets by the clip origin, so a rectangle not starting at (0,0) is handled as well.
			location.X += clipRect.X;
			location.Y += clipRect.Y;
			return location;
		}
		
		#region CodeEditor
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
