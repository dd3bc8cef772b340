/*
 * Provides a tab strip. VSTabItem panels sit in a VSTabItemCollection, and VSTabControl paints
 * their headers across an 18-pixel strip and shows the selected tab's content in an inner panel.
 * The strip also has a drop-down glyph that lists every tab, and an X that closes the selected
 * tab. The collection raises added, removed and changed events; the control handles removal to
 * choose a new selection and handles changes to repaint. Each paint lays tabs out left to right
 * with CalcPosition then Draw, marking those that do not fit as not Visible. Clicks test against
 * the Rect values stored by that last paint.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

namespace SDecryptControls
{
    #region class VSTabItem
    /// <summary>
    /// One tab. Its first child control is the tab's content; the remaining state is header layout
    /// and the selection history used by VSTabControl.
    /// </summary>
    public class VSTabItem : System.Windows.Forms.Panel
    {
        #region Fields
        /// <summary>
        /// Backs the Text property below, which hides Control.Text, so code holding the item as a
        /// plain Control reads the base value, not this header text.
        /// </summary>
        private string _text;
        /// <summary>
        /// Header bounds, rewritten by CalcPosition on every paint and read by Draw, HitTest and
        /// OnMouseDown.
        /// </summary>
        private RectangleF _rect;
        private StringFormat _sf;
        /// <summary>
        /// Backs Visible, which hides Control.Visible: it records whether the last paint had room
        /// for the header and does not show or hide the panel itself.
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// The tab that was selected when this one became selected; removal uses it to decide where
        /// selection goes next.
        /// </summary>
        private VSTabItem _previousTab;
        private SDecryptHT.Enums.EncryptedObjectType _encryptedObjectType;
        #endregion

        #region Constructor
        public VSTabItem()
            : base()
        {
            // A null format makes MeasureString and DrawString use default string formatting.
            _sf = null;
            this.Font = new System.Drawing.Font("Arial", 8.0f);
        }

        public VSTabItem(string text)
            : this()
        {
            this.Text = text;
        }
        #endregion

        #region Properties
        public string Text
        {
            get { return _text; }
            set 
            { 
                _text = value;
                this.Invalidate();
            }
        }

        internal RectangleF Rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public bool Visible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public VSTabItem PreviousTab
        {
            get { return _previousTab; }
            set { _previousTab = value; }
        }

        public SDecryptHT.Enums.EncryptedObjectType EncryptedObjectType
        {
            get
            {
                return _encryptedObjectType;
            }
            set { _encryptedObjectType = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Measures the text in bold for every tab, so the width does not change as selection
        /// moves. The 200-wide layout area caps the measured width, and 10 pixels are added. The
        /// result is stored as a 17-pixel-tall rect at startPoint; text 80 wide gives a 90x17 rect.
        /// </summary>
        public  void CalcPosition(Graphics g, PointF startPoint)
        {
            // Figure out the size of this tab based on the text size
            Font f = new Font(this.Font, FontStyle.Bold);

            SizeF size = g.MeasureString(this.Text,
                                            f,
                                            new SizeF(200, 10),
                                            _sf);
            // The bold copy is released at once; only the numbers are kept in Rect.
            f.Dispose();
            // Add room for 2 X's
            size.Width += 10;

            // Create rectangle representing the bounds of the tab
            RectangleF rect = new RectangleF(startPoint.X,
                                             startPoint.Y,
                                             size.Width,
                                             17);
            Rect = rect;
        }

        /// <summary>
        /// Paints this tab's header using the Rect from CalcPosition, with startPoint supplying
        /// only the top y. The selected tab gets a plain Window fill and border color, and the
        /// others get a Window-to-Gainsboro gradient. It then draws the line under the header and
        /// the centered text, which is cut with an ellipsis when wider than 190. Returns the same
        /// Rect, whose width the caller adds to advance.
        /// </summary>
        public RectangleF Draw(Graphics g, 
                              PointF startPoint, 
                              Color borderColor, 
                              int index, 
                              int selectedIndex)
        {
      
            bool truncate = false;
            // Select font based on whether this is the selected tab
            Font f = this.Font;
            // The selected tab is drawn in bold, matching the bold measurement CalcPosition used.
            if (index == selectedIndex)
            {
                f = new Font(this.Font, FontStyle.Bold);
            }

            // Figure out the size of this tab based on the text size
            SizeF size = g.MeasureString(this.Text,
                                            f,
                                            new SizeF(8000, 10),
                                            _sf);

            // The 8000-wide layout area lets the width exceed 190, so a long title is detected
            // here; a title measuring 230 is capped at 190 and marked for truncation.
            if (size.Width >= 190)
            {
                size.Width = 190;
                truncate = true;
            }

            RectangleF rect = Rect;
            if (index != selectedIndex)
            {
                f = this.Font;
            }

            // Create a path for this tab
            GraphicsPath path = new GraphicsPath();

            Pen borderPen = null;
            LinearGradientBrush borderBrush = null;
            float top = startPoint.Y;


            // The selected tab and the first tab get one slant starting 10 pixels left of Rect,
            // reaching into the space to their left. For the first tab at left 13 the slant starts
            // at x 3. Other tabs get a vertical lower half and then a shorter slant.
            if ((index == selectedIndex) ||
                (index == 0))
            {
                path.AddLine(rect.Left - 10, rect.Bottom - 1,
                             rect.Left + rect.Height / 2 - 4, top + 2);
            }
            else
            {
                path.AddLine(rect.Left, rect.Bottom - 1,
                             rect.Left, rect.Bottom - (rect.Height / 2) - 2);
                path.AddLine(rect.Left, rect.Bottom - (rect.Height / 2) - 3,
                             rect.Left + rect.Height / 2 - 4, top + 2);
            }
            // Top edge from just past the slant to 3 pixels short of the right, then the right
            // side straight down, then the bottom back to the left; CloseFigure joins the end to
            // the start.
            path.AddLine(rect.Left + rect.Height / 2 + 2, top,
                         rect.Right - 3, top);
            path.AddLine(rect.Right, top + 2,
                         rect.Right, rect.Bottom - 1);
            path.AddLine(rect.Right - 4, rect.Bottom - 1,
                         rect.Left, rect.Bottom - 1);
            path.CloseFigure();

            // A gradient with the same start and end color gives the selected tab a solid Window
            // fill.
            if (index == selectedIndex)
            {
                borderPen = new Pen(borderColor);
                borderBrush = new LinearGradientBrush(rect,
                    System.Drawing.SystemColors.Window,
                    System.Drawing.SystemColors.Window,
                    LinearGradientMode.Vertical);
            }
            else
            {
                borderPen = System.Drawing.SystemPens.ControlDark;
                borderBrush = new LinearGradientBrush(rect, 
                    System.Drawing.SystemColors.Window,
                    Color.Gainsboro,
                    LinearGradientMode.Vertical);
            }

            g.FillPath(borderBrush, path);
            g.DrawPath(borderPen, path);

            // Two white lines at y Height+1 and Height+2 (18 and 19 for a 17-high rect) paint over
            // the border line OnPaint draws at y 18 beneath the selected tab.
            if (index == selectedIndex)
            {
                g.DrawLine(new Pen(System.Drawing.Color.White),
                           rect.Left - 9,
                           rect.Height + 1,
                           rect.Left + rect.Width - 1,
                           rect.Height + 1);
                g.DrawLine(new Pen(System.Drawing.Color.White),
                           rect.Left - 9,
                           rect.Height + 2,
                           rect.Left + rect.Width - 1,
                           rect.Height + 2);

            }
            else
            {
                // The tab just right of the selected one repaints its vertical left edge in
                // borderColor instead of the ControlDark used for its path.
                if (index - 1 == selectedIndex)
                {
                    g.DrawLine(new Pen(borderColor),
                               rect.Left,
                               rect.Bottom - 1,
                               rect.Left,
                               rect.Bottom - (rect.Height / 2) - 3);
                }
                // Non-selected tabs keep a border-colored line at y Height+1 along their width.
                g.DrawLine(new Pen(borderColor),
                           rect.Left + 1,
                           rect.Height + 1,
                           rect.Left + rect.Width,
                           rect.Height + 1);
            }

            string displayText = this.Text;
            if (truncate)
            {
                displayText = TruncateText(g, f, displayText);
            }



            // Text is measured again with a 190 layout width, so centering below uses the capped
            // size; it measures the full Text, not the truncated displayText.
            size = g.MeasureString(this.Text,
                                            f,
                                            new SizeF(190, 10),
                                            _sf);

            // Figure out Text drawing location
            PointF point = new PointF(rect.Left + rect.Height - 8,
                                      rect.Top + rect.Height / 2 - size.Height / 2 - 2);

            RectangleF textRect = rect;
            textRect.Location = point;


            // Centers the measured text in Rect, 8 pixels to the left. With Rect at 13 width 90
            // and text 80 wide, point.X is 22, X becomes 22 - 8 + 5 = 19, and Width becomes 90 - 6
            // - 4 = 80.
            textRect.X = textRect.X - 8 + (rect.Width / 2 - size.Width / 2);
            textRect.Width = rect.Width - (textRect.Left - rect.Left) - 4;
            // Height is the text height plus half the font's em size; an 8-point font adds 4.
            textRect.Height = size.Height + (f.Size / 2);

            if (index == selectedIndex)
            {
                textRect.X -= 2;
            }

            // Draw Text
            g.DrawString(displayText,
                         f,
                         new SolidBrush(this.ForeColor),
                         textRect,
                         _sf); 
                         
            // The bold font made for the selected tab is released; the others use this.Font.
            if (index == selectedIndex)
            {
                f.Dispose();
            }

            return Rect;
        }

        /// <summary>
        /// Appends characters until the measured width reaches 175, then adds "...". If the whole
        /// string stays under 175, all of it is kept and "..." is still appended.
        /// </summary>
        private string TruncateText(Graphics g, System.Drawing.Font currentFont, string inString)
        {
            System.Text.StringBuilder tempString = new System.Text.StringBuilder();

            foreach (char character in inString.ToCharArray())
            {
                tempString.Append(character);
                if (g.MeasureString(tempString.ToString(), currentFont, 200, null).Width >= 175)
                    break;
            }

            tempString.Append("...");

            return tempString.ToString();
        }
        #endregion
    }
    #endregion

    #region class VSTabItemCollection
    /// <summary>
    /// TabItemCollection class
    /// </summary>
    /// 
    public class VSTabItemCollection : IEnumerable
    {
        #region Fields
        /// <summary>
        /// Backing delegates for the public events. They run synchronously inside the mutating
        /// calls: added from Insert and Add, removed from Remove and RemoveAt, and changed from
        /// those plus Clear and the indexer setter.
        /// </summary>
        private event EventHandler _collectionChanged;
        private event ItemRemovedEventHandler _onItemRemoved;
        private event ItemAddedEventHandler _onItemAdded;
        /// <summary>
        /// Tabs in header order; index 0 is painted leftmost.
        /// </summary>
        private ArrayList _items; 
        #endregion

        #region Constructor
        public VSTabItemCollection()
        {
            _items = new ArrayList();
        }
        #endregion

        #region Events

        public event EventHandler OnCollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        public event ItemRemovedEventHandler OnItemRemoved
        {
            add { _onItemRemoved += value; }
            remove { _onItemRemoved -= value; }
        }

        public event ItemAddedEventHandler OnItemAdded
        {
            add { _onItemAdded += value; }
            remove { _onItemAdded -= value; }
        }
        #endregion

        #region Methods
        private void FireCollectionChanged()
        {
            if (this._collectionChanged != null)
            {
                this._collectionChanged(this, new EventArgs());
            }
        }

        public void CopyTo(System.Array array, int index)
        {
            _items.CopyTo(array, index);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsSynchronized
        {
            get { return _items.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return _items.SyncRoot; }
        }

        /// <summary>
        /// Inserts at the front, so the newest tab is leftmost, and returns 0 whatever the count.
        /// </summary>
        public int Add(VSTabItem value)
        {
            this.Insert(0, value);

            return 0;

        }

        /// <summary>
        /// Empties the list without disposing tabs and without OnItemRemoved, so VSTabControl does
        /// not pick a new selection here.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
            FireCollectionChanged();
        }

        public bool Contains(VSTabItem value)
        {
            return _items.Contains(value);
        }

        public int IndexOf(VSTabItem value)
        {
            return _items.IndexOf(value);
        }

        /// <summary>
        /// The item is in the list before handlers run, so OnItemAdded handlers can already find it
        /// by IndexOf; the changed event follows.
        /// </summary>
        public void Insert(int index, VSTabItem value)
        {
            _items.Insert(index, value);

            // Fire Event
            if (this._onItemAdded != null)
            {
                this._onItemAdded(this, value);
            }
            FireCollectionChanged();
        }

        public bool IsFixedSize
        {
            get { return _items.IsFixedSize; }
        }

        public bool IsReadOnly
        {
            get { return _items.IsReadOnly; }
        }

        /// <summary>
        /// Reorders without raising any event. newIndex counts positions after the removal, and a
        /// value not already in the list is simply inserted.
        /// </summary>
        public void Move(VSTabItem value, int newIndex)
        {
            _items.Remove(value);

            _items.Insert(newIndex, value);
        }

        /// <summary>
        /// The tab and its first child are disposed before leaving the list, so OnItemRemoved
        /// handlers receive a disposed item; VSTabControl's handler reads only its PreviousTab.
        /// </summary>
        public void Remove(VSTabItem value)
        {
            DestroyTabContents(value);

            _items.Remove(value);

            // Fire Event
            if (this._onItemRemoved != null)
            {
                this._onItemRemoved(this, value);
            }

            FireCollectionChanged();
        }

        public void RemoveAt(int index)
        {
            // Does nothing when index is at or past Count; with Count 3, index 3 fails 3 >= 4.
            if (_items.Count >= index + 1)
            {
                VSTabItem removedTab = _items[index] as VSTabItem;

                DestroyTabContents(removedTab);


                if (_items.Count >= index + 1)
                {
                    _items.RemoveAt(index);

                    // Fire Event
                    if (this._onItemRemoved != null)
                    {
                        this._onItemRemoved(this, removedTab);
                    }
                }

                FireCollectionChanged();
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Disposes only Controls[0], the tab content, then empties the child list and disposes the
        /// tab itself; null is ignored.
        /// </summary>
        private void DestroyTabContents(VSTabItem vsti)
        {
            if (vsti != null)
            {
                if (vsti.Controls.Count > 0)
                {
                    vsti.Controls[0].Dispose();

                    vsti.Controls.Clear();
                }

                vsti.Dispose();

                vsti = null;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Reading past the end returns null instead of throwing. Setting disposes the old tab and
        /// swaps in the new one, raising only the changed event, neither added nor removed.
        /// </summary>
        public VSTabItem this[int index]
        {
            get
            {
                if (_items.Count >= index + 1)
                {
                    return (VSTabItem)_items[index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (_items[index] != null)
                {
                    DestroyTabContents(_items[index] as VSTabItem);
                }
                _items[index] = value;

                FireCollectionChanged();
            }
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the live list's enumerator, so changing the collection inside a foreach over it
        /// makes the enumerator throw.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion
    } 
    #endregion

    #region class VSTabControl
    /// <summary>
    /// VSTabControl
    /// </summary>
    public class VSTabControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing delegates for OnSelectedIndexChanged, OnTabCollectionChanged and
        /// OnTabRightClicked.
        /// </summary>
        private event System.EventHandler _selectedIndexChanged;
        private event System.EventHandler _onCollectionChanged;
        private event MouseEventHandler _onTabRightClicked;

        #region Fields
        /// <summary>
        /// Shared with the context menu so menu items can show images by index.
        /// </summary>
        private ImageList _imageList;
        private Color _borderColor;
        private Color _backColor;
        /// <summary>
        /// The glyph and X are 16x16 boxes near the right edge, and the header is the 18-pixel
        /// strip across the top; OnResize sets all three.
        /// </summary>
        private Rectangle _glyphRect;
        private Rectangle _xRect;
        private Rectangle _headerRect;
        /// <summary>
        /// Hover flags that OnPaint reads to draw highlight boxes; OnMouseMove and OnMouseLeave set
        /// them.
        /// </summary>
        private bool _mouseOverGlyph;
        private bool _mouseOverX;
        private VSTabItem _selectedTab;
        private VSTabItemCollection _tabItems;
        private ContextMenuStrip _contextMenu;
        /// <summary>
        /// True while TabItems_OnItemRemoved picks a new selection; the SelectedTab setter then
        /// leaves PreviousTab alone, and a click on the X does not close another tab.
        /// </summary>
        private bool _isDeletingTab;
        /// <summary>
        /// Backs Focused, which hides Control.Focused and only stores the value given.
        /// </summary>
        private bool _hasFocus;
        /// <summary>
        /// Recreated on each paint while the pointer is over the glyph or X, and disposed when the
        /// pointer leaves either.
        /// </summary>
        private ToolTip _tooltip;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the selected tab's panel, docked to fill below the header.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        #endregion

        #region Constructor
        /// <summary>
        /// The style flags double-buffer painting and repaint on resize. Assigning null to
        /// SelectedTab before TabItems exists is harmless, since the setter ignores null.
        /// </summary>
        public VSTabControl()
            : base()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            _contextMenu = new ContextMenuStrip();

            this.SelectedTab = null;

            this.TabItems = new VSTabItemCollection();
            // Only removal and change are handled, so adding a tab does not select it.
            this.TabItems.OnItemRemoved += new ItemRemovedEventHandler(TabItems_OnItemRemoved);
            this.TabItems.OnCollectionChanged += new EventHandler(TabItems_OnCollectionChanged);

        } 
        #endregion

        #region Event Methods
        /// <summary>
        /// After a removal, selection returns to the removed tab's PreviousTab if that tab is still
        /// present. Otherwise it goes to index 0. When the collection is empty, no tab is selected.
        /// The computed 'to' is not used.
        /// </summary>
        void TabItems_OnItemRemoved(object sender, VSTabItem vsTabItem)
        {
            if (vsTabItem != null)
            {

                int to = 0;

                if (vsTabItem.PreviousTab != null)
                {
                    to = this.TabItems.IndexOf(vsTabItem.PreviousTab);
                }
                else
                {
                    to = 0;
                }

                if (to <= 0)
                {
                    to = 0;
                }

                // Without this flag, selecting PreviousTab would set its PreviousTab to the
                // removed tab, because _selectedTab still holds the removed tab until the setter
                // runs.
                _isDeletingTab = true;

                // This runs for any removed tab, selected or not, so removing a background tab
                // also moves selection. A null PreviousTab finds no match when the list holds no
                // null entry.
                if (this.TabItems.IndexOf(vsTabItem.PreviousTab) > -1)
                {
                    this.SelectedTab = vsTabItem.PreviousTab;
                }
                else if (this.TabItems.Count == 0)
                {
                    // The setter ignores null, so the removed last tab is let go here.
                    _selectedTab = null;
                }
                else
                {
                    this.SelectedTab = this.TabItems[0];
                }

                _isDeletingTab = false;

            }
        }

        /// <summary>
        /// Every collection change repaints the headers before the public event is forwarded with
        /// this control as sender.
        /// </summary>
        void TabItems_OnCollectionChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            if (_onCollectionChanged != null)
            {
                _onCollectionChanged(this, new EventArgs());
            }
        } 
        #endregion

        #region Events
        /// <summary>
        /// Event that is fired when the selected panel is changed
        /// </summary>
        public event System.EventHandler OnSelectedIndexChanged
        {
            add { _selectedIndexChanged += value; }
            remove { _selectedIndexChanged -= value; }
        }
        /// <summary>
        /// Event that is fired when the Tab Collection changes
        /// </summary>
        public event System.EventHandler OnTabCollectionChanged
        {
            add { _onCollectionChanged += value; }
            remove { _onCollectionChanged -= value; }
        }
        /// <summary>
        /// Event that is fired when a tab is right clicked
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler OnTabRightClicked
        {
            add { _onTabRightClicked += value; }
            remove { _onTabRightClicked -= value; }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The color to paint the border of this control
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                // Used for the outer frame, the header line and the tab outlines.
                _borderColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The backcolor of the control
        /// </summary>
        public new Color BackColor
        {
            get { return _backColor; }
            set
            {
                // Hides Control.BackColor: OnPaint fills the header with this value.
                // InitializeComponent's WhiteSmoke assignment goes through this property, so the
                // base BackColor keeps its default.
                _backColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The collection of tab items
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VSTabItemCollection TabItems
        {
            get { return _tabItems; }
            set
            {
                // A collection set here gets none of the constructor's handlers, so removing from
                // it no longer updates selection or repaints through them.
                _tabItems = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Determines if the control has the focus
        /// </summary>
        public bool Focused
        {
            get { return _hasFocus; }
            set { _hasFocus = value; }
        }

        /// <summary>
        /// The Image list used to select images for the tabs
        /// </summary>
        public ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                // Must be set before the glyph is clicked with any tab of the four handled object
                // types, because OnMouseDown looks up image keys in it.
                _contextMenu.ImageList = value;
                _imageList = value;
            }
        }

        /// <summary>
        /// Closes a given tab
        /// </summary>
        /// <param name="vsTabItem">The tab to close</param>
        public void CloseTab(VSTabItem vsTabItem)
        {
            // Removal disposes the tab, and TabItems_OnItemRemoved chooses the next selection. A
            // null tab, as when nothing is selected, skips disposal, and the removed handler
            // ignores it.
            this.TabItems.Remove(vsTabItem);
            this.Invalidate();
        }

        /// <summary>
        /// The selected tab. Read/Write.
        /// </summary>
        public VSTabItem SelectedTab
        {
            get { return _selectedTab; }
            set
            {

                // Null is ignored, so clearing the selection goes through _selectedTab directly.
                if (value != null)
                {
                    // Records the outgoing tab as this tab's predecessor; reselecting the current
                    // tab sets its PreviousTab to itself.
                    if (!_isDeletingTab && this.SelectedTab !=null)
                    {
                        value.PreviousTab = this.SelectedTab;
                    }

                    // A tab hidden for lack of room moves to index 0 so the next paint shows it
                    // leftmost; Move raises no event, but the Invalidate below repaints.
                    if (this.TabItems != null && (!value.Visible))
                    {
                        if (this.TabItems.IndexOf(value) > 0)
                        {
                            this.TabItems.Move(value, 0);
                        }
                    }

                    // Only a tab with content swaps the panel, so selecting an empty tab leaves
                    // the previous content shown. Controls.Clear takes the old tab out of panel1
                    // without disposing it.
                    if (value.Controls.Count > 0)
                    {
                        this.panel1.Controls.Clear();
                        this.panel1.Visible = false;
                        value.Dock = System.Windows.Forms.DockStyle.Fill;
                        value.UseWaitCursor = false;
                        value.Controls[0].UseWaitCursor = false;
                        this.panel1.Controls.Add(value);
                        this.panel1.Visible = true;

                    }

                    _selectedTab = value;
                     
                    this.Invalidate();

                    // If there's an event handler attached then fire it!!
                    if (this._selectedIndexChanged != null)
                    {
                        // Raised on every non-null assignment, including reselecting the same tab.
                        this._selectedIndexChanged(this, new System.EventArgs());
                    }
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Tests a point to see if a tab is at that point
        /// </summary>
        /// <param name="x">The x location to test</param>
        /// <param name="y">The y location to test</param>
        /// <returns>The tab at point x,y</returns>
        public VSTabItem HitTest(int x, int y)
        {
            // Uses the Rects from the last paint. Only tabs marked Visible are tested, and the
            // first match in list order wins; with no match the result is null.
            VSTabItem selectedTab = null;

            // Go through the tabs, and see if the hit point is in the tab's rect
            foreach (VSTabItem vsTabItem in this.TabItems)
            {
                if (vsTabItem.Visible)
                {
                    Point p = new Point(x, y);

                    if (vsTabItem.Rect.Contains(p))
                    {
                        selectedTab = vsTabItem;
                        break;
                    }
                }
            }

            return selectedTab;
        }

        #endregion

        #region Event Overrides
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            Point p = e.Location;

            // Invalidates only the 16x16 box, and only when the hover state flips, so plain
            // movement within or outside it does not repaint.
            if (_glyphRect.Contains(p))
            {
                if (!_mouseOverGlyph)
                {
                    _mouseOverGlyph = true;

                    this.Invalidate(_glyphRect);
                }
            }
            else
            {
                if (_mouseOverGlyph)
                {
                    _mouseOverGlyph = false;

                    this.Invalidate(_glyphRect);

                    if (_tooltip != null)
                    {
                        _tooltip.Dispose();
                    }
                }
            }

            if (_xRect.Contains(p))
            {
                if (!_mouseOverX)
                {
                    _mouseOverX = true;

                    this.Invalidate(_xRect);
                }
            }
            else
            {
                if (_mouseOverX)
                {
                    _mouseOverX = false;

                    this.Invalidate(_xRect);

                    if (_tooltip != null)
                    {
                        _tooltip.Dispose();
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Both flags are cleared on leave, since no further move event arrives to clear them.
            _mouseOverGlyph = false;
            this.Invalidate(_glyphRect);

            _mouseOverX = false;
            this.Invalidate(_xRect);

            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Stays true unless the glyph or X took the click; when true, a tab under the pointer
            // is selected for any button.
            bool checkTabHit = true;

            // Check for left click
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Check to see if the glyph is clicked
                if (_glyphRect.Contains(e.Location))
                {
                    checkTabHit = false;


                    // The items of the last menu are released before it is built again.
                    foreach (ToolStripItem oldItem in new ArrayList(_contextMenu.Items))
                    {
                        oldItem.Dispose();
                    }

                    _contextMenu.Items.Clear();
                    // Removing before adding leaves exactly one ItemClicked handler however often
                    // the menu is rebuilt.
                    _contextMenu.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);
                    _contextMenu.ItemClicked +=new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);

                    ArrayList list = new ArrayList();
                    foreach (VSTabItem item in this.TabItems)
                    {
                        list.Add(item);
                    }

                    // The menu lists tabs by Text ignoring case, while the header order is
                    // unchanged.
                    IComparer comparer = new TabComparer();
                    list.Sort(comparer);

                    foreach (object item in list)
                    {
                        VSTabItem vsHit = item as VSTabItem;

                        ToolStripMenuItem tsItem = new ToolStripMenuItem();

                        // Types other than these four keep the item's default image index; a key
                        // missing from the list gives -1.
                        switch (vsHit.EncryptedObjectType)
                        {
                            case SDecryptHT.Enums.EncryptedObjectType.Script:
                                tsItem.ImageIndex = ImageList.Images.IndexOfKey("Script");
                                break;
                            case SDecryptHT.Enums.EncryptedObjectType.Trigger:
                                tsItem.ImageIndex = ImageList.Images.IndexOfKey("Trigger");
                                break;
                            case SDecryptHT.Enums.EncryptedObjectType.UDF:
                                tsItem.ImageIndex = ImageList.Images.IndexOfKey("UDF");
                                break;
                            case SDecryptHT.Enums.EncryptedObjectType.View:
                                tsItem.ImageIndex = ImageList.Images.IndexOfKey("View");
                                break;
                        }
                        tsItem.Text = vsHit.Text;
                        // contextMenu_ItemClicked reads the tab back from Tag.
                        tsItem.Tag = vsHit;

                        _contextMenu.Items.Add(tsItem);
                    }

                    Point point = this.PointToScreen(e.Location);

                    _contextMenu.Show(point);
                }

                if (_xRect.Contains(e.Location))
                {
                    checkTabHit = false;

                    // Skipped while a removal is choosing the next selection.
                    if (!_isDeletingTab)
                    {
                        this.CloseTab(this.SelectedTab);
                    }
                }
            }

            // Right clicks also pass through here, so the tab is selected before OnTabRightClicked
            // fires.
            if (checkTabHit)
            {
                for (int i = 0; i < this.TabItems.Count; i++)
                {
                    VSTabItem vsTabItem = this.TabItems[i];

                    if (vsTabItem.Visible)
                    {
                        if (vsTabItem.Rect.Contains(e.Location))
                        {
                            this.SelectedTab = vsTabItem;
                            break;
                        }
                    }
                }
            }

            if ((e.Button == System.Windows.Forms.MouseButtons.Right) &&
                (_onTabRightClicked != null))
            {
                this._onTabRightClicked(this, e);
            }

            base.OnMouseDown(e);
        }

        void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            VSTabItem vsTab = e.ClickedItem.Tag as VSTabItem;

            // Selecting a hidden tab this way moves it to index 0 through the setter.
            this.SelectedTab = vsTab;

        }

        protected override void OnResize(EventArgs e)
        {
            // At width 566 the glyph spans x 524..539, the X spans 541..556, and the header is 18
            // high, matching the top padding.
            _glyphRect = new Rectangle(this.Width - 42, 2, 16, 16);
            _xRect = new Rectangle(this.Width - 25, 2, 16, 16);

            _headerRect = new Rectangle(0, 0, this.Width, 18);

            this.Invalidate();

            base.OnResize(e);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Tabs start at x 13, so the first tab's slant, which begins 10 pixels left of Rect,
            // starts at x 3.
            float left = 13;


            GraphicsPath headerPath = new GraphicsPath();

            headerPath.AddRectangle(_headerRect);
            headerPath.CloseFigure();

            e.Graphics.FillPath(new SolidBrush(this.BackColor), headerPath);
            e.Graphics.DrawPath(new Pen(this.BackColor), headerPath); 
            System.Drawing.Pen borderPen = new System.Drawing.Pen(this.BorderColor);

            // The frame runs along the header's bottom line and down the sides and bottom; no
            // border is drawn above the header.
            e.Graphics.DrawLine(borderPen,
                                new Point(0, _headerRect.Bottom),
                                new Point(this.Width, _headerRect.Bottom));

            e.Graphics.DrawLine(borderPen,
                                new Point(0, _headerRect.Bottom),
                                new Point(0, this.Height - 1));

            e.Graphics.DrawLine(borderPen,
                                new Point(0, this.Height - 1),
                                new Point(this.Width - 1, this.Height - 1));

            e.Graphics.DrawLine(borderPen,
                                new Point(this.Width - 1, this.Height - 1),
                                new Point(this.Width - 1, _headerRect.Bottom));

            for (int i = 0; i < this.TabItems.Count; i++)
            {
                VSTabItem vsTabItem = this.TabItems[i];

                vsTabItem.CalcPosition(e.Graphics, new PointF(left, 2));

                // A tab shows when its right end stays left of glyph Left minus 6, and the first
                // tab always shows. At width 566 the limit is 518: with left at 450, a 70-wide tab
                // reaches 520 and is hidden. Because left does not advance past a hidden tab, a
                // later narrower tab may still fit.
                if (((left + vsTabItem.Rect.Width) < (_glyphRect.Left - 6)) || (((left + vsTabItem.Rect.Width) >= (_glyphRect.Left - 6)) && (i==0)))
                {
                    vsTabItem.Visible = true;
                    RectangleF rect = vsTabItem.Draw(e.Graphics,
                                        new PointF(left, 2),
                                        this.BorderColor,
                                        i,
                                        this.TabItems.IndexOf(this._selectedTab));

                    left += rect.Width;
                }
                else
                {
                    vsTabItem.Visible = false;
                }
            }

            // Covers the header's right end behind the glyph and X. At width 566, glyph Right is
            // 540, so the fill starts at x 519 and is 571 wide and 19 high; this clips an
            // overflowing first tab.
            Rectangle rectFill = new Rectangle(new Point(_glyphRect.Right - 21, 0), new Size(_glyphRect.Right + (this.Width - _glyphRect.Right) + 5, _glyphRect.Height + 3));

            e.Graphics.FillRectangle(System.Drawing.Brushes.WhiteSmoke, rectFill);

            // A border line at y 18 under the covered area continues the header line.
            e.Graphics.DrawLine(borderPen,
                           _glyphRect.Right - 21,
                           _glyphRect.Height + 2,
                           _glyphRect.Right + (this.Width - _glyphRect.Right) + 5,
                           _glyphRect.Height + 2);

            // If the mouse is over the glyph draw a border around the glyph
            if (_mouseOverGlyph)
            {
                Rectangle rect = _glyphRect;
                rect.Width -= 1;
                rect.Height -= 2;
                Color brushColor = System.Drawing.SystemColors.GradientInactiveCaption;

                e.Graphics.FillRectangle(new SolidBrush(brushColor), rect);
                e.Graphics.DrawRectangle(System.Drawing.SystemPens.Highlight, rect);

                // A new tooltip is built on each paint while hovering; OnMouseMove disposes it
                // when the pointer leaves.
                if (_tooltip != null)
                {
                    _tooltip.Dispose();
                }

                _tooltip = new ToolTip();
                _tooltip.SetToolTip(this, "Active Files");
            }

            // Draw the glyph
            Pen glyphPen = new Pen(System.Drawing.Color.Black, 2);
            e.Graphics.DrawLine(glyphPen,
                           new Point(_glyphRect.Left + _glyphRect.Width / 3 - 2,
                                     _glyphRect.Height / 2 - 1),
                           new Point(_glyphRect.Right - _glyphRect.Width / 3,
                                     _glyphRect.Height / 2 - 1));

            e.Graphics.FillPolygon(System.Drawing.Brushes.Black,
                new Point[3] {
                    new Point(_glyphRect.Left + _glyphRect.Width/3 - 2, 
                            _glyphRect.Height/2 + 2), 
                    new Point(_glyphRect.Right - _glyphRect.Width/3,
                            _glyphRect.Height/2 +2), 
                    new Point(_glyphRect.Left + _glyphRect.Width/2 - 1, 
                            _glyphRect.Bottom - 4)
                            });

            // If the mouse is over the X draw a border around the X
            if (_mouseOverX)
            {
                Rectangle rect = _xRect;
                rect.Width -= 1;
                rect.Height -= 2;
                Color brushColor = System.Drawing.SystemColors.GradientInactiveCaption;

                e.Graphics.FillRectangle(new SolidBrush(brushColor),rect);
                e.Graphics.DrawRectangle(System.Drawing.SystemPens.Highlight, rect);

                if (_tooltip != null)
                {
                    _tooltip.Dispose();
                }

                _tooltip = new ToolTip();
                _tooltip.SetToolTip(this, "Close");
            }

            // Draw the X
            Pen xPen = new Pen(System.Drawing.Color.Black);
            // Each stroke of the X is two 1-pixel lines offset by one pixel, giving a 2-pixel-wide
            // cross.
            e.Graphics.DrawLine(xPen,
                           _xRect.Left + 4,
                           _xRect.Top + 4,
                           _xRect.Right - 5,
                           _xRect.Bottom - 5);
            e.Graphics.DrawLine(xPen,
                           _xRect.Left + 5,
                           _xRect.Top + 4,
                           _xRect.Right - 4,
                           _xRect.Bottom - 5);

            e.Graphics.DrawLine(xPen,
                           _xRect.Right - 5,
                           _xRect.Top + 4,
                           _xRect.Left + 4,
                           _xRect.Bottom - 5);
            e.Graphics.DrawLine(xPen,
                           _xRect.Right - 4,
                           _xRect.Top + 4,
                           _xRect.Left + 5,
                           _xRect.Bottom - 5);

            // Raises the Paint event after the custom drawing.
            base.OnPaint(e);
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 fills the area inside the 1, 18, 1, 1 padding, so content sits below the header
        /// and inside the frame.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(564, 404);
            this.panel1.TabIndex = 0;
            // 
            // VSTabControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panel1);
            this.Name = "VSTabControl";
            this.Padding = new System.Windows.Forms.Padding(1, 18, 1, 1);
            this.Size = new System.Drawing.Size(566, 423);
            this.ResumeLayout(false);

        }
        #endregion

        #region Tab Comparer
        private class TabComparer : IComparer
        {

            #region IComparer Members

            /// <summary>
            /// Compares Text ignoring case using the current culture.
            /// </summary>
            public int Compare(object x, object y)
            {
                VSTabItem first = x as VSTabItem;
                VSTabItem second = y as VSTabItem;

                return new CaseInsensitiveComparer().Compare(first.Text, second.Text);

            }

            #endregion
        }
        #endregion
    }

    #endregion
}
