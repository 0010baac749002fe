/*
 * Extends BaseDAO with an optional id and address given at construction and a name lookup typed to
 * Student, inheriting every other operation.
 */
using System.Collections.Generic;
using App.Data.Entity;

namespace App.Data.DAO
{
	public class StudentDAO : BaseDAO
	{
		private int id;
		private string address;

		public StudentDAO (int id, string address)
		{
			this.id = id;
			this.address = address;
		}

		public  StudentDAO ()
		{
		}

		public virtual List<Student> GetByName (string Name)
		{
			StudentDAO dao = new StudentDAO ();
			dao.GetAll ();
			this.GetById (6);
			return new List<Student> ();
		}
	}
}
