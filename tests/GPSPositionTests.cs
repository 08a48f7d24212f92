using System;
using System.Drawing;
using Xunit;
namespace Torrimex.Navsuite.Applications.Position.Tests
{
	// Each test uses the control as a host does: public calls, a paint into a bitmap, then pixels.
	// At 463x397 the layout is: margin 9, gap 4, top display (9,9) 445x166, middle boxes 220x39
	// at y 179, bottom display (9,222) 445x166.
	public class GPSPositionTests
	{
		private static readonly Rectangle TopDisplay		= new Rectangle(9, 9, 445, 166);
		private static readonly Rectangle MiddleLeft		= new Rectangle(9, 179, 220, 39);
		private static readonly Rectangle MiddleRight		= new Rectangle(233, 179, 220, 39);
		private static readonly Rectangle BottomDisplay		= new Rectangle(9, 222, 445, 166);
		private static readonly Rectangle BottomUpperLeft	= new Rectangle(9, 222, 222, 83);
		private static readonly Rectangle BottomUpperRight	= new Rectangle(231, 222, 223, 83);
		private static readonly Rectangle BottomLowerLeft	= new Rectangle(9, 305, 222, 83);
		private static readonly Rectangle BottomLowerRight	= new Rectangle(231, 305, 223, 83);

		private static GPSPosition NewPosition(int width, int height)
		{
			GPSPosition position = new GPSPosition();
			position.Size = new Size(width, height);
			return position;
		}

		private static Bitmap Paint(GPSPosition position)
		{
			Bitmap bitmap = new Bitmap(position.Width, position.Height);
			position.DrawToBitmap(bitmap, new Rectangle(0, 0, position.Width, position.Height));
			return bitmap;
		}

		// Counts the pixels in area close to color; anti-aliased glyph edges are not.
		private static int Count(Bitmap bitmap, Rectangle area, Color color)
		{
			int n = 0;
			area.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
			for(int x = area.Left; x < area.Right; x++)
			{
				for(int y = area.Top; y < area.Bottom; y++)
				{
					Color c = bitmap.GetPixel(x, y);
					if(Math.Abs(c.R - color.R) + Math.Abs(c.G - color.G) + Math.Abs(c.B - color.B) < 60)
					{
						n++;
					}
				}
			}
			return n;
		}

		// True when something is drawn on the white display inside area.
		private static bool Inked(Bitmap bitmap, Rectangle area)
		{
			return Count(bitmap, area, Color.White) < area.Width * area.Height;
		}

		[Fact]
		public void NewControlPaintsWhiteDisplaysAndPlaceholderPosition()
		{
			using(GPSPosition position = NewPosition(463, 397))
			using(Bitmap bitmap = Paint(position))
			{
				Assert.Equal(BottomDisplay.Width * BottomDisplay.Height, Count(bitmap, BottomDisplay, Color.White));
				Assert.True(Count(bitmap, TopDisplay, Color.White) > TopDisplay.Width * TopDisplay.Height / 2);
				Assert.True(Count(bitmap, MiddleLeft, Color.White) > MiddleLeft.Width * MiddleLeft.Height / 2);
				Assert.True(Count(bitmap, MiddleRight, Color.White) > MiddleRight.Width * MiddleRight.Height / 2);
				Assert.Equal(0, Count(bitmap, new Rectangle(0, 0, 463, 9), Color.White));
				// the placeholder position lines and middle dashes
				Assert.True(Inked(bitmap, new Rectangle(9, 9, 445, 83)));
				Assert.True(Inked(bitmap, new Rectangle(9, 92, 445, 83)));
				Assert.True(Inked(bitmap, MiddleLeft));
				Assert.True(Inked(bitmap, MiddleRight));
			}
		}

		[Fact]
		public void UpdatedTextsAreDrawnInTheirOwnAreasAndLongPositionIsShrunk()
		{
			using(GPSPosition position = NewPosition(463, 397))
			{
				position.SetBottomLabels("Speed", "Course");
				position.UpdateTop("052°22.512345678'N", "004°53.907'E");
				position.UpdateMiddle("3D fix", "12:34:56");
				// The upper values stay empty so that only the labels mark the upper quarters.
				position.UpdateBottom("", "1.2 nm", "", "08");
				using(Bitmap bitmap = Paint(position))
				{
					Assert.True(Inked(bitmap, new Rectangle(9, 9, 445, 83)));
					Assert.True(Inked(bitmap, new Rectangle(9, 92, 445, 83)));
					// all of the long position text stays inside the top display
					Assert.Equal(0, Count(bitmap, new Rectangle(0, 0, 463, 179), Color.Black) - Count(bitmap, TopDisplay, Color.Black));
					Assert.True(Inked(bitmap, MiddleLeft));
					Assert.True(Inked(bitmap, MiddleRight));
					Assert.True(Inked(bitmap, BottomUpperLeft));
					Assert.True(Inked(bitmap, BottomUpperRight));
					Assert.True(Inked(bitmap, BottomLowerLeft));
					Assert.True(Inked(bitmap, BottomLowerRight));
				}
			}
		}

		[Fact]
		public void LayoutFollowsResize()
		{
			using(GPSPosition position = NewPosition(463, 397))
			{
				Paint(position).Dispose();
				// At 244x200: margin 5, gap 2, bottom display (5,112) 234x83.
				position.Size = new Size(244, 200);
				using(Bitmap bitmap = Paint(position))
				{
					Assert.Equal(234 * 83, Count(bitmap, new Rectangle(5, 112, 234, 83), Color.White));
					Assert.Equal(0, Count(bitmap, new Rectangle(239, 0, 5, 200), Color.White));
					Assert.Equal(0, Count(bitmap, new Rectangle(0, 195, 244, 5), Color.White));
					Assert.True(Inked(bitmap, new Rectangle(5, 5, 234, 83)));
					Assert.Equal(0, Count(bitmap, new Rectangle(239, 0, 5, 90), Color.Black));
				}
			}
			// At 463x32 the displays are one pixel tall; every font still gets a size. A new control,
			// as once it has a window Mono hands a layout exception to Application.ThreadException.
			using(GPSPosition position = NewPosition(463, 32))
			{
				Paint(position).Dispose();
			}
		}

		[Fact]
		public void TextAndLabelColorsReachTheirOwnValues()
		{
			using(GPSPosition position = NewPosition(463, 397))
			{
				position.SetBottomLabels("Speed", "Course");
				position.UpdateBottom("5.4 kn", "1.2 nm", "231°", "08");
				position.SetTextColors(Color.Black, Color.Black, Color.Black, Color.Black,
					Color.Red, Color.Lime, Color.Blue, Color.Magenta);
				position.SetLabelColors(Color.Orange, Color.Orange);
				using(Bitmap bitmap = Paint(position))
				{
					Assert.True(Count(bitmap, BottomUpperLeft, Color.Red) > 0);
					Assert.True(Count(bitmap, BottomLowerLeft, Color.Lime) > 0);
					Assert.True(Count(bitmap, BottomUpperRight, Color.Blue) > 0);
					Assert.True(Count(bitmap, BottomLowerRight, Color.Magenta) > 0);
					Assert.True(Count(bitmap, BottomUpperLeft, Color.Orange) > 0);
					Assert.True(Count(bitmap, BottomUpperRight, Color.Orange) > 0);
				}
			}
		}

		[Fact]
		public void ShortMiddleReadoutsStayInsideTheMiddleStrip()
		{
			using(GPSPosition position = NewPosition(463, 397))
			{
				position.UpdateMiddle("3D", "OK");
				position.SetTextColors(Color.Black, Color.Black, Color.Red, Color.Red,
					Color.Black, Color.Black, Color.Black, Color.Black);
				using(Bitmap bitmap = Paint(position))
				{
					Assert.True(Count(bitmap, MiddleLeft, Color.Red) > 0);
					Assert.Equal(0, Count(bitmap, new Rectangle(0, 0, 463, 397), Color.Red) - Count(bitmap, new Rectangle(0, 179, 463, 39), Color.Red));
				}
			}
		}
	}
}
