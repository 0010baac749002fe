/*
 * Thin manager layer that passes save, fetch, delete and list calls for entities unchanged to a
 * student data-access object.
 */
using App.Data.DAO;
using App.Data.Entity;
using System.Collections.Generic;
using TraceNet.Factory;

namespace App.Business.Managers
{
    public class BaseManager
    {
        /// <summary>
        /// Left unset here, but every method dereferences it, so a subclass constructor must assign
        /// it first.
        /// </summary>
        protected StudentDAO dao;

        public virtual void Save(BaseEntity data)
        {
            dao.Save(data);
        }

        public virtual BaseEntity GetById(long Id)
        {
            return dao.GetById(Id);
        }

        public virtual void Delete(long Id)
        {
            dao.Delete(Id);
        }

        public virtual List<BaseEntity> GetAll()
        {
            return dao.GetAll();
        }
    }
}
