/*
 * Declares save, fetch-by-id, delete and list-all operations over BaseEntity records.
 */
using App.Data.Entity;
using System.Collections.Generic;

namespace App.Data.DAO
{
	public interface IDAO
	{
		void Save (BaseEntity data);

		BaseEntity GetById (long Id);

		void Delete (long Id);

		List<BaseEntity> GetAll ();
	}
}
