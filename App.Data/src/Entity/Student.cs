/*
 * Student entity adding a Name string to the Id from BaseEntity.
 */
using System;

namespace App.Data.Entity
{
	public class Student : BaseEntity
	{
		private string name;
		public String Name{ get { return name; } set{ name = value; } }

		public  Student ()
		{
		}
	}
}
