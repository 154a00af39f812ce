/*
 * Base class giving derived types a settable Guid ID stored in protected _id.
 */
using System;

namespace nordara.Mivolor
{
	public class GuidObject
	{
		protected Guid _id;

		public Guid ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public GuidObject()
		{
		}
	}
}
