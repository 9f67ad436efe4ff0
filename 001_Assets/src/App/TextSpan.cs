/*
 * A mutable pair of integer bounds, Start and End, both zero by default. Neither the constructors
 * nor the setters compare or clamp the values.
 */
namespace App
{
	internal class TextSpan
	{
		private int start;

		private int end;

		public int Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		public int End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}

		public TextSpan()
		{
			this.Start = 0;
			this.End = 0;
		}

		public TextSpan(int start, int end)
		{
			this.Start = start;
			this.End = end;
		}
	}
}
