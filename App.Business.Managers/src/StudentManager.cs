/*
 * Specialises the base manager for students by filling its data-access field from an interception
 * factory, then adds lookup by name and a batch save that sends each student through the virtual
 * base save.
 */
using App.Data.DAO;
using App.Data.Entity;
using System.Collections.Generic;
using TraceNet.Factory;

namespace App.Business.Managers
{
    public class StudentManager : BaseManager
    {
        public StudentManager()
        {
            dao = InterceptionObjectFactory<StudentDAO>.GetObject();
        }

        public StudentManager(int a, string b)
        {
            dao = InterceptionObjectFactory<StudentDAO>.GetObject(1, "Jordan");
        }

        public virtual List<Student> GetByName(string Name)
        {
            GetAll();
            dao.GetById(1L);
            return dao.GetByName(Name);
        }

        /// <summary>
        /// Saves in list order, and an empty list saves nothing.
        /// </summary>
        public virtual void SaveAll(List<Student> students)
        {
            foreach (Student student in students)
            {
                Save(student);
            }
        }

    }
}
