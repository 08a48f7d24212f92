using System;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Torrimex.Navsuite.Applications.Position
{
	public class GPSPosition : System.Windows.Forms.UserControl
	{
		private int _width;
		private int _height;
		private double _scale;
		private SolidBrush _displayBrush;
		private int			_displayMarginLeft;
		private int			_displayMarginTop;
		private int			_displayVertDist;
		private int			_displayHeight;
		private int			_displayWidth;
		private int			_smallDisplayWidth;
		private int			_smallDisplayHeight;
		private int[]		_textHeights;
		private int[]		_labelHeights;
		private Font[]		_textFonts;
		private Font[]		_labelFonts;
		private Color[]		_textColors;
		private Color[]		_labelColors;
		private string[]	_textStrings;
		private string		_bottomLeftLabel;
		private string		_bottomRightLabel;
		private bool		_callResize;
		private bool		_virgin;
		private int			_nResizes;


        private System.ComponentModel.Container components = null;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )	components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GPSPosition
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Arial", 8.25F);
			this.Name = "GPSPosition";
			this.Size = new System.Drawing.Size(463, 397);
			this.ResumeLayout(false);

		}

		#endregion


		public bool CallResize
		{
			get
			{
				return _callResize;
			}
			set 
			{
				_callResize = value;
			}
		}

		// Constructor

		public GPSPosition()
		{
			InitializeComponent();
			SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
			UpdateStyles();
			this.ForeColor = Color.White;
			// Eight value slots: 0-1 position lines, 2-3 middle readouts, 4-5 bottom upper values,
			// 6-7 bottom lower values.
			_textStrings		= new string[8];
			_textFonts			= new Font[8];
			_textColors			= new Color[8];
			_textHeights		= new int[8];
			for(int i=0;i<8;i++)
			{
				_textFonts[i]  = new Font(	this.Font.FontFamily,				// font family
					12,															// size
					FontStyle.Regular,											// font style
					GraphicsUnit.Pixel);										// measure in pixel

				_textColors[i] = Color.Black;
				_textHeights[i] = _textFonts[i].Height;
			}
			_labelFonts			= new Font[2];
			_labelColors		= new Color[2];
			_labelHeights		= new int[2];
			for(int i=0;i<2;i++)
			{
				_labelFonts[i]  = new Font(	this.Font.FontFamily,				// font family
					12,															// size
					FontStyle.Regular,											// font style
					GraphicsUnit.Pixel);										// measure in pixel

				_labelColors[i] = Color.Black;
				_labelHeights[i] = _labelFonts[i].Height;
			}

			_textStrings[0] = "000°00.000'S";
			_textStrings[1] = "000°00.000'E";
			_textStrings[2] = "----------";
			_textStrings[3] = "----------";
			_bottomLeftLabel = "";
			_bottomRightLabel = "";
			_textStrings[4] = "";
			_textStrings[6] = "";
			_textStrings[5] = "";
			_textStrings[7] = "";
			_nResizes = 0;
			// Starts true so the first paint computes the layout and creates _displayBrush before
			// drawing.
			_callResize = true;
			_virgin = true;
			this.Resize += new System.EventHandler(this.GPSPosition_Resize);
		}

		// MeasureDisplayStringWidth() provides more accurate measurements than MeasureString().
		private static int MeasureDisplayStringWidth( Graphics graphics, string text, Font font )
		{
			// Empty text returns 0 before measuring, because a zero-length character range gives
			// no region to read.
			if (text.Length == 0) return 0;
			StringFormat format = new StringFormat();
			RectangleF rect = new RectangleF(0, 0, 1000, 1000);
			CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

			format.SetMeasurableCharacterRanges(ranges);

			Region[] regions = graphics.MeasureCharacterRanges(text, font, rect, format);
			rect = regions[0].GetBounds(graphics);

			// Adds one pixel and truncates, so partial pixels at the right edge round up.
			return (int)(rect.Right + 1.0f);
		}
	
		// Text Output Subroutine
		private Rectangle TextOutAlignRect ( Graphics Canvas, int x, int y, string txt, Char align, bool clearBackground,
									ref Font font, Color color )
		{
			SizeF	sizeF = Canvas.MeasureString(txt, font);
			// Height is the font ascent only, so a background fill covers the glyph tops but not
			// descenders.
			int		h = (int)(font.Size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style));
			int		w = (int)sizeF.Width;		// string length in pixels
			Rectangle rect = new Rectangle(x, y, w, h);
			switch( align )
			{
				case 'c':
					if(clearBackground)
					{
						Canvas.FillRectangle(new SolidBrush(this.BackColor),x - w/2, y, w, h);
					}
					Canvas.DrawString(txt, font, new SolidBrush(color),x - w / 2, y);
					rect.X = x - w / 2;
					rect.Width = w;
					break;
				case 'r':
					if(clearBackground)
					{
						Canvas.FillRectangle(new SolidBrush(this.BackColor),x - w, y, w, h);
					}
					Canvas.DrawString(txt,font, new SolidBrush(color),x - w, y);
					rect.X = x - w;
					rect.Width = w;
					break;
				case 'l':
					if(clearBackground)
					{
						Canvas.FillRectangle(new SolidBrush(this.BackColor),x, y, w, h);
					}
					Canvas.DrawString(txt,font, new SolidBrush(color),x, y);
					break;
			}
			return rect;
				
		}


		protected override void OnPaint ( PaintEventArgs pe )
		{
			// Text and style setters only raise this flag; layout is redone lazily here, at most
			// once per paint, instead of on every update. The flag is cleared first so the nested
			// Invalidate does not loop.
			if(_callResize)
			{
				_callResize = false;
				GPSPosition_Resize(null,null);
			}

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Far;

			// draw stuff		
			// Draw the top display
			pe.Graphics.FillRectangle(_displayBrush,_displayMarginLeft,_displayMarginTop,_displayWidth,_displayHeight);


			// Drawn far-aligned at x = _displayWidth, so the right edge of the position text sits
			// one margin inside the display's right edge.
			pe.Graphics.DrawString(	_textStrings[0],
				_textFonts[0],
				new SolidBrush(_textColors[0]),
				_displayWidth, 
				_displayMarginTop,
				format);
			pe.Graphics.DrawString(	_textStrings[1],
				_textFonts[1],
				new SolidBrush(_textColors[1]),
				_displayWidth,
				_displayMarginTop + _displayHeight / 2,
				format);

			// Draw the middle display left
			pe.Graphics.FillRectangle( _displayBrush,
				_displayMarginLeft,
				_displayMarginTop + _displayHeight + _displayVertDist,
				_smallDisplayWidth,
				_smallDisplayHeight);

			this.TextOutAlignRect(pe.Graphics,_displayMarginLeft,
														_displayMarginTop+_displayHeight + _displayVertDist+_smallDisplayHeight/10 ,
														_textStrings[2], 'l', false, ref _textFonts[2], _textColors[2] );

			// Draw the middle display right
			pe.Graphics.FillRectangle( _displayBrush,
				_displayMarginLeft + _smallDisplayWidth + _displayVertDist,
				_displayMarginTop + _displayHeight + _displayVertDist,
				_smallDisplayWidth,
				_smallDisplayHeight);
			this.TextOutAlignRect(pe.Graphics,_displayMarginLeft+_smallDisplayWidth + _displayVertDist,
														_displayMarginTop+_displayHeight + _displayVertDist+_smallDisplayHeight/10 ,
														_textStrings[3], 'l', false, ref _textFonts[3], _textColors[3] );


			// Offset from the top margin to the bottom display: top display, middle strip and two
			// gaps.
			int verticalShift = (_displayHeight + _smallDisplayHeight)+2*_displayVertDist;

			// Draw the bottom display
			pe.Graphics.FillRectangle(	_displayBrush,
										_displayMarginLeft,
										_displayMarginTop + verticalShift,
										_displayWidth,
										_displayHeight);

			// print the bottom labels

			TextOutAlignRect(pe.Graphics,_displayMarginLeft,
												_displayMarginTop + verticalShift,
												_bottomLeftLabel, 'l', false, ref _labelFonts[0], _labelColors[0] );

			// The upper bottom values sit one label height below the display top so they clear the
			// labels drawn above them.
			pe.Graphics.DrawString(	_textStrings[4],
				_textFonts[4],
				new SolidBrush(_textColors[4]),
				_displayMarginLeft + _displayWidth / 2, 
				_displayMarginTop + verticalShift + _labelHeights[0],
				format);
		

			TextOutAlignRect(pe.Graphics,_displayMarginLeft + _displayWidth / 2,
				_displayMarginTop + verticalShift,
				_bottomRightLabel, 'l', false, ref _labelFonts[1], _labelColors[1] );

			pe.Graphics.DrawString(	_textStrings[5],
				_textFonts[5],
				new SolidBrush(_textColors[5]),
				_displayMarginLeft + _displayWidth, 
				_displayMarginTop + verticalShift + _labelHeights[1],
				format);

			// adjust verticalShift so we print everything in the right place
			verticalShift += _displayHeight / 2;  // next two items are half the height of the first two

			pe.Graphics.DrawString(	_textStrings[6],
				_textFonts[6],
				new SolidBrush(_textColors[6]),
				_displayMarginLeft + _displayWidth / 2, 
				_displayMarginTop + verticalShift +  _displayHeight / 4 - _textHeights[6] / 2,
				format);

			TextOutAlignRect(pe.Graphics,_displayMarginLeft + 3 * _displayWidth / 4 ,
				_displayMarginTop + verticalShift + _displayHeight / 4 - _textHeights[7] / 2 ,
				_textStrings[7], 'c', false, ref _textFonts[7], _textColors[7] );

		}


		/// <summary>
		/// Recomputes the whole layout from the current size and text, then re-fits every font by
		/// stepping it down one pixel until the text fits. Called from OnPaint with null sender and
		/// args, so it must not use either.
		/// </summary>
		private void GPSPosition_Resize(object sender, System.EventArgs e)
		{
			_nResizes++;
			// set up colors, fonts, etc
			_width = this.Width;
			_height = this.Height;
			// Layout is proportional to a 488-pixel-wide reference panel; at width 244 the scale
			// is 0.5, giving 5 px margins and a 2 px gap (int truncation of 2.5).
			_scale = this.Width/488.0;
			_displayMarginLeft	= (int)(_scale * 10);
			_displayMarginTop	= (int)(_scale * 10);
			_displayVertDist	= (int)(_scale * 5);


			_smallDisplayWidth	= (_width - 2*_displayMarginLeft - _displayVertDist)/2;
			_smallDisplayHeight	= (_height/10);


			// Two full-height displays share what remains after margins, gaps and the middle
			// strip; at 463x397 with scale about 0.95: margin 9, gap 4, small height 39, so
			// (397-18-8-39)/2 = 166.
			_displayHeight		= (this.Height - 2 * _displayMarginTop - 2 * _displayVertDist - _smallDisplayHeight)/2;
			_displayWidth		= _width - 2 * _displayMarginLeft;

			_displayBrush = new SolidBrush(this.ForeColor);
			// panel too thin so cancel the resize
			if((_displayWidth <= 0) || (_displayHeight <= 0))
			{
				return;
			}

			// top font size is no more than half the height of the panel
			// middle font size is no more than 7/10 the height of the display
			// bottom font is no more than half the height of the display

			for(int i=0;i<8;i++)
			{
				// Every font restarts from half the display height so a panel that grows gets
				// larger text again; without this reset the loops below could only ever shrink.
				_textFonts[i]  = new Font(	_textFonts[i].FontFamily,				// font family
					Math.Max(1,_displayHeight/2),								// size
					_textFonts[i].Style,										// font style
					GraphicsUnit.Pixel);										// measure in pixel
			}

			using(Graphics G = this.CreateGraphics())		// we need this to measure the strings
			{
				// top line sizing
				float topFontSize;
				topFontSize = _textFonts[0].Size;
				// Shrinks by one pixel per pass until both position lines fit and one line fits in
				// half the display, but not below one pixel, as Font rejects a size of zero.
				while
					(
					(topFontSize > 1) &&
					((G.MeasureString(_textStrings[0],_textFonts[0]).Width > (_displayWidth - 2*_displayMarginLeft)) ||
					(G.MeasureString(_textStrings[1],_textFonts[1]).Width > (_displayWidth - 2*_displayMarginLeft)) ||
					(_textFonts[0].Height > (_displayHeight/2)))
					)
				{
					topFontSize--;			// make it smaller so it fits
					_textFonts[0]  = new Font(_textFonts[0].FontFamily,	// top upper
						topFontSize,												// size
						_textFonts[0].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
					_textFonts[1]  = new Font(	_textFonts[1].FontFamily,	// top lower
						topFontSize,												// size
						_textFonts[1].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}
				// Make all the top stuff match
				for(int i=0;i<8;i++)
				{
					_textFonts[i]  = new Font(	_textFonts[i].FontFamily,	// font family
						topFontSize,									// size
						_textFonts[i].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}
				// end of processing for the above line of code


				// bottom line sizing
				float bottomUpFontSize;
				bottomUpFontSize = _textFonts[4].Size;
				while
				(
					(G.MeasureString(_textStrings[4],_textFonts[4]).Width > (_displayWidth / 2 - 2*_displayMarginLeft)) ||
					(G.MeasureString(_textStrings[5],_textFonts[5]).Width > (_displayWidth / 2 - 2*_displayMarginLeft))
				)
				{
					bottomUpFontSize--;			// make it smaller so it fits
					_textFonts[4]  = new Font(	_textFonts[4].FontFamily,	// font family
						bottomUpFontSize,												// size
						_textFonts[4].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
					_textFonts[5]  = new Font(	_textFonts[5].FontFamily,	// font family
						bottomUpFontSize,												// size
						_textFonts[5].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}

				// bottom line lower sizing
				float bottomDownFontSize;
				// The lower-left and lower-right bottom values each start their search at the
				// upper bottom size.
				bottomDownFontSize = bottomUpFontSize;
				while
					(
					(G.MeasureString(_textStrings[6],_textFonts[6]).Width > (_displayWidth / 2 - 2*_displayMarginLeft))
					)
				{
					bottomDownFontSize--;			// make it smaller so it fits
					_textFonts[6]  = new Font(	_textFonts[6].FontFamily,	// font family
						bottomDownFontSize,												// size
						_textFonts[6].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}

				// bottom line lower right sizing
				bottomDownFontSize = bottomUpFontSize;
				while
					(
					(G.MeasureString(_textStrings[7],_textFonts[7]).Width > (_displayWidth / 2 - 2*_displayMarginLeft))
					)
				{
					bottomDownFontSize--;			// make it smaller so it fits
					_textFonts[7]  = new Font(	_textFonts[7].FontFamily,	// font family
						bottomDownFontSize,												// size
						_textFonts[7].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}

				// middle line sizing
				float middleFontsize;
				// The middle fonts start at 7/10 of the strip height and shrink from there.
				middleFontsize = 7 * _smallDisplayHeight / 10;
				for(int i=2;i<4;i++)
				{
					_textFonts[i]  = new Font(	_textFonts[i].FontFamily,	// font family
						middleFontsize,											// size
						_textFonts[i].Style,										// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}
				while
				(
					(G.MeasureString(_textStrings[2],_textFonts[2]).Width > (_displayWidth / 2 - _displayMarginLeft)) ||
					(G.MeasureString(_textStrings[3],_textFonts[3]).Width > (_displayWidth / 2 - _displayMarginLeft))
				)
				{
					middleFontsize--;			// make it smaller so it fits
					_textFonts[2]  = new Font(	_textFonts[2].FontFamily,	// font family
						middleFontsize,											// size
						_textFonts[2].Style,											// font style
						GraphicsUnit.Pixel);										// measure in pixel
					_textFonts[3]  = new Font(	_textFonts[3].FontFamily,	// font family
						middleFontsize,											// size
						_textFonts[3].Style,											// font style
						GraphicsUnit.Pixel);										// measure in pixel
				}


				for(int i=0;i<8;i++)
				{
					// Height here is the ascent in pixels (size times ascent over em height), not
					// Font.Height, so it excludes descent and line spacing; OnPaint uses these to
					// centre and stack text.
					_textHeights[i] =	(int)(_textFonts[i].Size * _textFonts[i].FontFamily.GetCellAscent(_textFonts[i].Style) / 
													_textFonts[i].FontFamily.GetEmHeight(_textFonts[i].Style));
				}

				// size bottom labels
				_labelFonts[0]  = new Font(	_labelFonts[0].FontFamily,				// font family
					Math.Max(1,_textHeights[0]/4),								// size
					_labelFonts[0].Style,										// font style
					GraphicsUnit.Pixel);										// measure in pixel
				_labelFonts[1]  = new Font(	_labelFonts[1].FontFamily,				// font family
					Math.Max(1,_textHeights[0]/4),								// size
					_labelFonts[1].Style,										// font style
					GraphicsUnit.Pixel);										// measure in pixel
				for(int i=0;i<2;i++)
				{
					_labelHeights[i] =	(int)(_labelFonts[i].Size * _labelFonts[i].FontFamily.GetCellAscent(_labelFonts[i].Style) / 
													_labelFonts[i].FontFamily.GetEmHeight(_labelFonts[i].Style));
				}
				
			}
			// Forces a repaint with the new layout; when reached from OnPaint the paint in
			// progress already uses it.
			Invalidate();
		}


		public void SetBottomLabels(	string bottomLeftLabel,
										string bottomRightLabel)
		{
			_bottomLeftLabel = bottomLeftLabel;
			_bottomRightLabel = bottomRightLabel;
		}

		public void UpdateTop	(	string		topUpperText,
			string		topLowerText)
		{

			// A change triggers a re-layout only when both old values were set; the first
			// assignment after a null does not by itself.
			if((_textStrings[0] != null) && (_textStrings[1] != null))
			{
				if((_textStrings[0] != topUpperText) || (_textStrings[1] != topLowerText))
				{
					_callResize = true;
				}
			}

			_textStrings[0]						= topUpperText;
			_textStrings[1]						= topLowerText;		
		}

		public void UpdateMiddle(	string		middleUpText,
			string		middleDownText)
		{
			if((_textStrings[2] != null) && (_textStrings[3] != null))
			{
				if((_textStrings[2] != middleUpText) || (_textStrings[3] != middleDownText))
				{
					_callResize = true;
				}
			}

			_textStrings[2]						= middleUpText;
			_textStrings[3]						= middleDownText;	
		}

		public void UpdateBottom(	string		bottomLeftUpperText,
			string		bottomLeftLowerText,
			string		bottomRightUpperText,
			string		bottomRightLowerText)
		{
			if((_textStrings[4] != null) && 
				(_textStrings[5] != null) && 
				(_textStrings[6] != null) && 
				(_textStrings[7] != null))
			{
				if((_textStrings[4] != bottomLeftUpperText) ||
					(_textStrings[6] != bottomLeftLowerText) ||
					(_textStrings[5] != bottomRightUpperText) ||
					(_textStrings[7] != bottomRightLowerText))
				{
					_callResize = true;
				}
			}
			_textStrings[4]						= bottomLeftUpperText;
			_textStrings[6]						= bottomLeftLowerText;
			_textStrings[5]						= bottomRightUpperText;
			_textStrings[7]						= bottomRightLowerText;		
			// The first UpdateBottom call always forces a layout, even if the strings were
			// unchanged from their empty defaults.
			if(_virgin)
			{
				_callResize = true;
			}
			_virgin = false;

		}


		public void SetTextFonts(	Font topUp,
			Font topDown,
			Font middleLeft,
			Font middleRight,
			Font bottomLeftUp,
			Font bottomLeftDown,
			Font bottomRightUp,
			Font bottomRightDown )
		{
			// Supplied fonts serve only as family and style templates; their sizes are replaced at
			// the next layout.
			_textFonts[0]	=	topUp;
			_textFonts[1]	=	topDown;
			_textFonts[2]	=	middleLeft;
			_textFonts[3]	=	middleRight;
			_textFonts[4]	=	bottomLeftUp;
			_textFonts[5]	=	bottomRightUp;
			_textFonts[6]	=	bottomLeftDown;
			_textFonts[7]	=	bottomRightDown;
			// Colours and label styles also set the flag, which costs a full refit though only the
			// drawing changes.
			_callResize		=	true;
		}

		public void SetTextColors(	Color topUp,
			Color topDown,
			Color middleLeft,
			Color middleRight,
			Color bottomLeftUp,
			Color bottomLeftDown,
			Color bottomRightUp,
			Color bottomRightDown )
		{
			_textColors[0]	=	topUp;
			_textColors[1]	=	topDown;
			_textColors[2]	=	middleLeft;
			_textColors[3]	=	middleRight;
			_textColors[4]	=	bottomLeftUp;
			_textColors[5]	=	bottomRightUp;
			_textColors[6]	=	bottomLeftDown;
			_textColors[7]	=	bottomRightDown;
			_callResize		=	true;

		}


		public void SetLabelFonts(	Font bottomLeftUp,
			Font bottomRightUp)
		{
			_labelFonts[0]	= bottomLeftUp;
			_labelFonts[1]	= bottomRightUp;
			_callResize		=	true;
		}

		public void SetLabelColors(Color bottomLeftUp,
			Color bottomRightUp)
		{
			_labelColors[0]	= bottomLeftUp;
			_labelColors[1]	= bottomRightUp;
			_callResize		=	true;
		}
	}
}
