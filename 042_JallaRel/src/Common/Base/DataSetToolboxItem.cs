using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;

namespace JallaRel.Common
{
	/// <summary>
	/// The toolbox item of a provider's data set: dropped on a designer, it adds the data set the
	/// provider makes (CreateDataSet) to the design surface.
	/// </summary>
	[Serializable]
	internal abstract class DataSetToolboxItem : ToolboxItem
	{
		protected DataSetToolboxItem()
		{
		}

		protected DataSetToolboxItem(Type dataSetType) : base(dataSetType)
		{
		}

		protected abstract string GetAssemblyPartialName();

		protected abstract string GetFrameworkName();

		protected abstract string GetKeyName();

		protected abstract DataSet CreateDataSet();

		protected override IComponent[] CreateComponentsCore(IDesignerHost host)
		{
			DataSet dataSet = CreateDataSet();
			if (host != null)
				host.Container.Add(dataSet);
			return new IComponent[] { dataSet };
		}
	}
}
