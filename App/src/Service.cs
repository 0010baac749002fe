using System.Web.Services;
using App.Business.Managers;
using App.Data.Entity;

/// <summary>
/// Web service of Service.asmx; TraceNet keeps the entries of its calls in Application storage.
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
public class Service : WebService
{
    [WebMethod]
    public string GetStudent(long id)
    {
        Student student = (Student)new StudentManager().GetById(id);
        return student.Name;
    }
}
