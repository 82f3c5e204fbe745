/*
 * Orders Channel objects by Name using string comparison for non-generic sorts. A non-Channel
 * argument, or any exception while comparing, makes the pair compare equal (0).
 */
using System;
using System.Collections;
using Evvaro;

namespace Evvaro
{
	public class ChannelComparer:IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			try
			{
				Channel ch1;
				if (x is Evvaro.Channel)
					ch1 = x as Evvaro.Channel;
				else
					throw new Exception("Invalid type in array");

				Channel ch2;
				if(y is Evvaro.Channel)
					ch2 = y as Evvaro.Channel;
				else
					throw new Exception("Invalid type in array");

				return ch1.Name.CompareTo(ch2.Name);
			}
			catch
			{
				return 0;
			}
		}
		#endregion
		public ChannelComparer(){}

	}
}
