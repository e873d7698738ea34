using System.Windows.Forms;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using Xunit;

namespace OraclePackage.Tests
{
    // Dropping an XML schema: the confirmation dialog answers the drop mode of the option chosen.
    public class XmlSchemaDropTests
    {
        [Fact]
        public void DialogAnswersTheChosenDropMode()
        {
            using (var dialog = new XmlSchemaConfirmDel())
            {
                Assert.Equal(XmlSchemaDeleteMode.DELETE_RESTRICT, dialog.Mode);
                ((RadioButton)dialog.Controls.Find("rbCascadeForce", true)[0]).Checked = true;
                Assert.Equal(XmlSchemaDeleteMode.DELETE_CASCADE_FORCE, dialog.Mode);
            }
        }
    }
}
