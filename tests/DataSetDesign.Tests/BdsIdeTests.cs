using System.Reflection;
using JallaRel.Data.Bds;
using Xunit;

namespace DataSetDesign.Tests
{
  public class BdsIdeTests
  {
    // Adding a reference the project already has leaves it as it is.
    [Fact]
    public void AddReferenceAddsAnAssemblyOnce()
    {
      FakeOtaProject ota = new FakeOtaProject { FileName = "Shop.bdsproj" };
      BdsIdeProject project = new BdsIdeProject(ota);

      project.AddReference("System.Xml");
      project.AddReference("System.Xml");

      Assert.Equal(new[] { Assembly.Load("System.Xml").Location }, project.GetReferencedAssembliesPaths());
    }
  }
}
