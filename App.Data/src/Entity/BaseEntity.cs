/*
 * Base entity holding a long Id, set by property or constructor.
 */
namespace App.Data.Entity
{
	public class BaseEntity
	{
		private long id;
		public long Id{ get { return id;} set { id = value;} }

		public BaseEntity ()
		{

		}

		public BaseEntity (long Id)
		{
			this.Id = Id;
		}
	}
}
