// Stand-in for OpenNETCF.Windows.Forms.WebBrowser (OpenNETCF Smart Device Framework), the
// device's HTML view. There is no browser engine here: the control reads the page (a file, a web
// address or DocumentText), strips the markup and shows the text, wrapped to its width, with the
// page's local images (<img src>, scaled to their width attribute, and shrunk to fit the view
// while EnableShrink is set). It scrolls by page, line, wheel and scroll bar.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class WebBrowser : Control
	{
		private const int margin = 2;

		private static Regex commentRegex = new Regex("<!--.*?-->", RegexOptions.Singleline);
		private static Regex hiddenRegex = new Regex("<(head|script|style)\\b[^>]*>.*?</\\1\\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		private static Regex tagRegex = new Regex("<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>", RegexOptions.Singleline);
		private static Regex spaceRegex = new Regex("\\s+");
		private static string[] blockTags = new string[] { "br", "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "dl", "dt", "dd", "tr", "table", "blockquote", "pre", "hr", "center", "form", "body", "html" };

		private VScrollBar vScroll;
		private string documentText = "";
		private string baseFolder = null;
		private ArrayList blocks = new ArrayList();
		private ArrayList lines = new ArrayList();
		private int contentWidth = 0;
		private int contentHeight = 0;
		private int offsetX = 0;
		private int offsetY = 0;
		private bool notify = false;
		private bool clearType = false;
		private bool shrink = false;
		private bool lastStepMoved = true;

		/// <summary>
		/// Raised when Up is pressed in the browser while it shows the top of the page.
		/// </summary>
		public event EventHandler RequestUp;

		/// <summary>
		/// Raised when Down is pressed in the browser while it shows the bottom of the page.
		/// </summary>
		public event EventHandler RequestDown;

		/// <summary>
		/// Raised when a page has been loaded, once EnableNotify has been called.
		/// </summary>
		public event WebBrowserNavigatedEventHandler Navigated;

		/// <summary>
		/// A block of the page: a paragraph of text or an image.
		/// </summary>
		private class Block
		{
			public string text;
			public Image image;
			public int width;
			public int height;
		}

		/// <summary>
		/// A laid-out line: a line of text or an image, at y in the page.
		/// </summary>
		private class Line
		{
			public string text;
			public Block image;
			public int y;
			public int width;
			public int height;
		}

		public WebBrowser()
			: base()
		{
			SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			TabStop = true;
			BackColor = Color.White;
			ForeColor = Color.Black;

			vScroll = new VScrollBar();
			vScroll.Dock = DockStyle.Right;
			vScroll.Visible = false;
			vScroll.TabStop = false;
			vScroll.ValueChanged += new EventHandler(vScroll_ValueChanged);
			Controls.Add(vScroll);
		}

		/// <summary>
		/// Turns on the Navigated notification.
		/// </summary>
		public void EnableNotify()
		{
			notify = true;
		}

		/// <summary>
		/// Draws the text with ClearType smoothing.
		/// </summary>
		public bool EnableClearType
		{
			get { return clearType; }
			set
			{
				clearType = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shrinks images wider than the view to its width.
		/// </summary>
		public bool EnableShrink
		{
			get { return shrink; }
			set
			{
				shrink = value;
				layout();
			}
		}

		/// <summary>
		/// The HTML of the page shown. Setting it shows that HTML; local images are looked up
		/// from absolute paths or file: addresses.
		/// </summary>
		public string DocumentText
		{
			get { return documentText; }
			set
			{
				baseFolder = null;
				setDocument(value);
				onNavigated();
			}
		}

		/// <summary>
		/// Shows the page at url: a file: address or a web address. A page that cannot be read
		/// is replaced by the error's message.
		/// </summary>
		public void Navigate(string url)
		{
			string html;
			string folder = null;
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					string path = uri.LocalPath;
					html = File.ReadAllText(path);
					folder = Path.GetDirectoryName(path);
				}
				else
				{
					WebClient client = new WebClient();
					html = client.DownloadString(uri);
					client.Dispose();
				}
			}
			catch (Exception ex)
			{
				html = ex.Message;
			}
			baseFolder = folder;
			setDocument(html);
			onNavigated();
		}

		/// <summary>
		/// Scrolls up by one view, less a line.
		/// </summary>
		public void PageUp()
		{
			scrollTo(offsetX, offsetY - getPageStep());
		}

		/// <summary>
		/// Scrolls down by one view, less a line.
		/// </summary>
		public void PageDown()
		{
			scrollTo(offsetX, offsetY + getPageStep());
		}

		/// <summary>
		/// Scrolls left by one view width (for images or words wider than the view).
		/// </summary>
		public void PageLeft()
		{
			scrollTo(offsetX - getViewWidth(), offsetY);
		}

		/// <summary>
		/// Scrolls right by one view width.
		/// </summary>
		public void PageRight()
		{
			scrollTo(offsetX + getViewWidth(), offsetY);
		}

		/// <summary>
		/// After a step up: true when the view moved, false when it was already at the top.
		/// </summary>
		public bool NotifyUp()
		{
			return lastStepMoved;
		}

		/// <summary>
		/// After a step down: true when the view moved, false when it was already at the bottom.
		/// </summary>
		public bool NotifyDown()
		{
			return lastStepMoved;
		}

		private void onNavigated()
		{
			if (notify && Navigated != null)
				Navigated(this, new WebBrowserNavigatedEventArgs());
		}

		private void setDocument(string html)
		{
			if (html == null)
				html = "";
			documentText = html;
			for (int i = 0; i < blocks.Count; i++)
			{
				Block block = (Block)blocks[i];
				if (block.image != null)
					block.image.Dispose();
			}
			blocks.Clear();
			parse(html);
			offsetX = 0;
			offsetY = 0;
			layout();
		}

		/// <summary>
		/// Splits the page into paragraphs at the block tags and images, dropping every other tag,
		/// comments, and the head, scripts and styles.
		/// </summary>
		private void parse(string html)
		{
			string text = commentRegex.Replace(html, "");
			text = hiddenRegex.Replace(text, "");
			StringBuilder paragraph = new StringBuilder();
			int position = 0;
			MatchCollection tags = tagRegex.Matches(text);
			for (int i = 0; i < tags.Count; i++)
			{
				Match tag = tags[i];
				paragraph.Append(text.Substring(position, tag.Index - position));
				position = tag.Index + tag.Length;
				string name = tag.Groups[2].Value.ToLower();
				if (name == "img")
				{
					endParagraph(paragraph);
					Block image = loadImage(tag.Groups[3].Value);
					if (image != null)
						blocks.Add(image);
				}
				else if (Array.IndexOf(blockTags, name) >= 0)
					endParagraph(paragraph);
			}
			paragraph.Append(text.Substring(position));
			endParagraph(paragraph);
		}

		private void endParagraph(StringBuilder paragraph)
		{
			string text = spaceRegex.Replace(paragraph.ToString(), " ");
			text = WebUtility.HtmlDecode(text).Trim();
			paragraph.Length = 0;
			if (text.Length == 0)
				return;
			Block block = new Block();
			block.text = text;
			blocks.Add(block);
		}

		private static string getAttribute(string attributes, string name)
		{
			Match m = Regex.Match(attributes, "\\b" + name + "\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
			if (!m.Success)
				return null;
			for (int i = 1; i <= 3; i++)
			{
				if (m.Groups[i].Success)
					return WebUtility.HtmlDecode(m.Groups[i].Value);
			}
			return null;
		}

		/// <summary>
		/// The image of an img tag when its src is a local file (a file: address, an absolute path
		/// or a path relative to the page's folder); null otherwise.
		/// </summary>
		private Block loadImage(string attributes)
		{
			string src = getAttribute(attributes, "src");
			if (src == null)
				return null;
			string path = null;
			try
			{
				if (src.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
					path = new Uri(src).LocalPath;
				else if (src.IndexOf("://") < 0)
				{
					if (Path.IsPathRooted(src))
						path = src;
					else if (baseFolder != null)
						path = Path.Combine(baseFolder, src);
				}
				if (path == null || !File.Exists(path))
					return null;

				// The file is read into memory so that it stays free to be moved or deleted.
				MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
				Image loaded = Image.FromStream(stream);
				Block block = new Block();
				block.image = new Bitmap(loaded);
				loaded.Dispose();
				stream.Close();

				block.width = block.image.Width;
				block.height = block.image.Height;
				int width = parseSize(getAttribute(attributes, "width"));
				int height = parseSize(getAttribute(attributes, "height"));
				if (width > 0 && height > 0)
				{
					block.width = width;
					block.height = height;
				}
				else if (width > 0)
				{
					block.height = block.height * width / block.width;
					block.width = width;
				}
				else if (height > 0)
				{
					block.width = block.width * height / block.height;
					block.height = height;
				}
				return block;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static int parseSize(string value)
		{
			if (value == null)
				return 0;
			Match m = Regex.Match(value, "^\\s*(\\d+)\\s*$");
			if (!m.Success)
				return 0;
			return Int32.Parse(m.Groups[1].Value);
		}

		private int getViewWidth()
		{
			int width = ClientSize.Width;
			if (vScroll.Visible)
				width -= vScroll.Width;
			return width;
		}

		private int getPageStep()
		{
			int step = ClientSize.Height - Font.Height;
			if (step < Font.Height)
				step = Font.Height;
			return step;
		}

		/// <summary>
		/// Lays the blocks out for the current width, with the scroll bar when the page is
		/// taller than the view.
		/// </summary>
		private void layout()
		{
			layout(ClientSize.Width);
			bool needed = contentHeight > ClientSize.Height;
			if (needed)
				layout(ClientSize.Width - vScroll.Width);
			if (needed)
			{
				vScroll.Minimum = 0;
				vScroll.Maximum = contentHeight - 1;
				vScroll.LargeChange = Math.Max(1, ClientSize.Height);
				vScroll.SmallChange = Font.Height;
			}
			vScroll.Visible = needed;
			scrollTo(offsetX, offsetY);
			Invalidate();
		}

		private void layout(int viewWidth)
		{
			lines.Clear();
			int width = viewWidth - 2 * margin;
			if (width < 1)
				width = 1;
			int lineHeight = Font.Height;
			int y = margin;
			contentWidth = 0;

			Bitmap scratch = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(scratch);
			for (int i = 0; i < blocks.Count; i++)
			{
				Block block = (Block)blocks[i];
				if (block.image != null)
				{
					Line line = new Line();
					line.image = block;
					line.width = block.width;
					line.height = block.height;
					if (shrink && line.width > width)
					{
						line.height = line.height * width / line.width;
						line.width = width;
					}
					line.y = y;
					lines.Add(line);
					y += line.height;
					contentWidth = Math.Max(contentWidth, line.width);
				}
				else
				{
					string[] words = block.text.Split(' ');
					string current = "";
					for (int w = 0; w <= words.Length; w++)
					{
						string candidate = null;
						if (w < words.Length)
						{
							if (current.Length == 0)
								candidate = words[w];
							else
								candidate = current + " " + words[w];
							if (current.Length == 0 || g.MeasureString(candidate, Font).Width <= width)
							{
								current = candidate;
								continue;
							}
						}
						Line line = new Line();
						line.text = current;
						line.width = (int)g.MeasureString(current, Font).Width;
						line.height = lineHeight;
						line.y = y;
						lines.Add(line);
						y += lineHeight;
						contentWidth = Math.Max(contentWidth, line.width);
						if (w < words.Length)
							current = words[w];
					}
				}
				y += lineHeight / 2;
			}
			g.Dispose();
			scratch.Dispose();

			contentHeight = y + margin;
			contentWidth += 2 * margin;
		}

		/// <summary>
		/// Moves the view to (x, y) of the page, kept inside the page.
		/// </summary>
		private void scrollTo(int x, int y)
		{
			int maxX = Math.Max(0, contentWidth - getViewWidth());
			int maxY = Math.Max(0, contentHeight - ClientSize.Height);
			x = Math.Max(0, Math.Min(x, maxX));
			y = Math.Max(0, Math.Min(y, maxY));
			lastStepMoved = (x != offsetX || y != offsetY);
			offsetX = x;
			offsetY = y;
			if (vScroll.Visible && vScroll.Value != offsetY)
				vScroll.Value = offsetY;
			if (lastStepMoved)
				Invalidate();
		}

		private void vScroll_ValueChanged(object sender, EventArgs e)
		{
			if (vScroll.Value != offsetY)
			{
				offsetY = vScroll.Value;
				Invalidate();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			layout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			layout();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.PageUp || keyData == Keys.PageDown)
				return true;
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Up and Down scroll by a line, PageUp and PageDown by a view. Up at the top raises
		/// RequestUp, Down at the bottom RequestDown.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			switch (e.KeyCode)
			{
				case Keys.Up:
					scrollTo(offsetX, offsetY - Font.Height);
					if (!lastStepMoved && RequestUp != null)
						RequestUp(this, EventArgs.Empty);
					e.Handled = true;
					break;
				case Keys.Down:
					scrollTo(offsetX, offsetY + Font.Height);
					if (!lastStepMoved && RequestDown != null)
						RequestDown(this, EventArgs.Empty);
					e.Handled = true;
					break;
				case Keys.PageUp:
					PageUp();
					e.Handled = true;
					break;
				case Keys.PageDown:
					PageDown();
					e.Handled = true;
					break;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			scrollTo(offsetX, offsetY - e.Delta / 120 * 3 * Font.Height);
			base.OnMouseWheel(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if (clearType)
				g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			else
				g.TextRenderingHint = TextRenderingHint.SystemDefault;

			SolidBrush textBrush = new SolidBrush(ForeColor);
			int x = margin - offsetX;
			for (int i = 0; i < lines.Count; i++)
			{
				Line line = (Line)lines[i];
				int y = line.y - offsetY;
				if (y + line.height < 0 || y > ClientSize.Height)
					continue;
				if (line.image != null)
					g.DrawImage(line.image.image, new Rectangle(x, y, line.width, line.height));
				else
					g.DrawString(line.text, Font, textBrush, x, y);
			}
			textBrush.Dispose();
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				for (int i = 0; i < blocks.Count; i++)
				{
					Block block = (Block)blocks[i];
					if (block.image != null)
						block.image.Dispose();
				}
				blocks.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
