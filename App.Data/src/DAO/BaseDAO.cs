/*
 * Gives the IDAO contract a base implementation whose members are all virtual, so subclasses such
 * as StudentDAO can override any of them.
 */
using App.Data.Entity;
using System.Collections.Generic;


namespace App.Data.DAO
{
	public class BaseDAO : IDAO
	{
		#region IDAO implementation

		public virtual void Save (BaseEntity data)
		{

		}

		public virtual BaseEntity GetById (long Id)
		{
			Student s = new Student ();
			s.Id = 1;
			s.Name = "100";
			return s;
		}

		public virtual void Delete (long Id)
		{

		}

		/// <summary>
		/// Each call returns a new, empty list.
		/// </summary>
		public virtual List<BaseEntity> GetAll ()
		{
			return new List<BaseEntity> ();
		}

		#endregion
	}
}
