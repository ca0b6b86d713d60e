using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aveva.Pdms.Database;
using Aveva.Pdms.Shared;
using Xunit;

namespace Tests
{
    public class AddinTests
    {
        [Fact]
        public void AddCollectsBranchesBelowTheCurrentElement()
        {
            AddinHost.Configure("Server=127.0.0.1,1;Database=x;User ID=u;Password=p;Connect Timeout=1", "/nonexistent");
            AddinHost.Ui(() =>
            {
                var form = AddinHost.Open();
                CurrentElement.Element = DbElement.GetElement("/ZONE-WATER");
                AddinHost.Get<ComboBox>(form, "cbselecttype").SelectedIndex = 1;
                AddinHost.Click(form, "add_bt");
                AddinHost.Click(form, "add_bt");
                var names = AddinHost.Get<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                Assert.Equal(new[] { "/P-101/B1", "/P-101/B2", "/P-102/B1" }, names.OrderBy(n => n));
            });
        }
    }
}
namespace Tests
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using SqlServerStandIn;

    public class SqlStandInProbe
    {
        [Fact]
        public void Probe()
        {
            var server = new TdsServer(AddinHost.Bin, 0);
            server.Start();
            using (var conn = new SqlConnection($"Server=127.0.0.1,{server.Port};Database=x;User ID=u;Password=p;Connect Timeout=5;TrustServerCertificate=True;"))
            {
                conn.Open();
                var t = new DataTable();
                new SqlDataAdapter(new SqlCommand("SELECT UserName,IsDesigner,IsProofreader,IsReviewer,IsApprover,Major FROM user_info", conn)).Fill(t);
                Console.WriteLine(t.Rows.Count + " " + t.Rows[1][0] + " " + t.Rows[1][2].GetType());
            }
        }
    }
}
