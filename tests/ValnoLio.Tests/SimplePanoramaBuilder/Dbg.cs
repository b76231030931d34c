using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
namespace ValnoLio.Tests.SimplePanoramaBuilder
{
    [Collection("SimplePanoramaBuilder")]
    public class Dbg
    {
        [Fact]
        public void D()
        {
            using (var shoot = new Shoot(6, 3))
            using (var ui = new ProgramUi())
            {
                ui.Start();
                ui.Load(shoot);
                var grid = ProgramUi.Field<DataGridView>(ui.Main, "gridPanoramaWorkItemList");
                string log = "";
                grid.EditingControlShowing += (s, e) => log += " ECS:" + grid.CurrentCell.OwningColumn.Name;
                grid.CurrentCell = grid.Rows[1].Cells["ExposureName"];
                log += " begin=" + grid.BeginEdit(true);
                var cb = grid.EditingControl as ComboBox;
                log += " ctl=" + (cb == null ? "null" : cb.SelectedIndex + "/" + cb.Items.Count + "/" + cb.SelectedValue);
                cb.SelectedIndexChanged += (s, e) => log += " SIC:" + cb.SelectedIndex;
                cb.SelectedValue = 0;
                log += " after=" + cb.SelectedIndex + " msgs=" + string.Join("|", ui.Messages);
                throw new Exception(log);
            }
        }
    }
}
