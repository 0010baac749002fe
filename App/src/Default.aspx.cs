/*
 * On the first GET the page saves two sample students through StudentManager, reads one back,
 * deletes the other and writes a summary to ResultLabel. Clicking Find posts back instead,
 * searching by the typed name and reporting how many matched.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using App.Business.Managers;
using App.Data.Entity;

/// <summary>
/// Code-behind of Default.aspx; TraceNet names the page from this class (_Default -> Default.aspx).
/// </summary>
public class _Default : Page
{
    protected Label ResultLabel;
    protected TextBox NameBox;
    protected Button FindButton;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The save, read and delete sequence runs only on the initial request, so a Find postback
        // does not re-save or delete anything.
        if (!IsPostBack)
        {
            // Called straight from Page_Load: on a GET TraceNet names the frame two below System.Web.
            LoadStudents();
        }
    }

    protected void LoadStudents()
    {
        StudentManager manager = new StudentManager();
        List<Student> students = new List<Student>();
        students.Add(new Student { Id = 1, Name = "Jordan" });
        students.Add(new Student { Id = 2, Name = "Alex" });
        manager.SaveAll(students);

        Student student = (Student)manager.GetById(1);
        manager.Delete(2);
        int count = manager.GetAll().Count;

        ResultLabel.Text = Server.HtmlEncode(string.Format("Saved {0} students. Student 1 is named {1}. {2} student(s) listed after deleting student 2.", students.Count, student.Name, count));
    }

    protected void FindButton_Click(object sender, EventArgs e)
    {
        List<Student> found = new StudentManager(1, NameBox.Text).GetByName(NameBox.Text);
        // NameBox.Text is echoed back to the browser, so the whole message is HTML-encoded before
        // it reaches the label.
        ResultLabel.Text = Server.HtmlEncode(string.Format("Found {0} student(s) named {1}.", found.Count, NameBox.Text));
    }
}
