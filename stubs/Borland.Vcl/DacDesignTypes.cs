// Stands in for the VCL for .NET pieces the data-access design package uses: TPoint.Create (Types unit), the type data
// a designer lists component names by (TypInfo unit), EOutOfResources (Graphics/Controls units) and the status bar
// with its panels (ComCtrls unit), over a Windows Forms StatusStrip, and creating a component of a class reference.
using System;

namespace Borland.Vcl
{
    public partial struct TPoint { public static TPoint Create(int X, int Y) => new TPoint(X, Y); }

    /// <summary>The type data of a class: the designer lists the components of this class (or a class derived from it).</summary>
    public class TTypeData
    {
        public readonly Type ClassType;
        public TTypeData(Type ClassType) { this.ClassType = ClassType; }
    }

    /// <summary>Where a dragged object is over a control.</summary>
    public enum TDragState { dsDragEnter, dsDragLeave, dsDragMove }

    public class EOutOfResources : EOutOfMemory { public EOutOfResources(string m) : base(m) { } }

    public class TStatusPanel { internal System.Windows.Forms.ToolStripStatusLabel Label; public string Text { get => Label.Text; set => Label.Text = value ?? ""; } }
    public class TStatusPanels
    {
        readonly System.Windows.Forms.StatusStrip strip;
        internal TStatusPanels(System.Windows.Forms.StatusStrip strip) { this.strip = strip; }
        public int Count => strip.Items.Count;
        public TStatusPanel Add() { var l = new System.Windows.Forms.ToolStripStatusLabel(); strip.Items.Add(l); return new TStatusPanel { Label = l }; }
        public TStatusPanel this[int Index] => new TStatusPanel { Label = (System.Windows.Forms.ToolStripStatusLabel)strip.Items[Index] };
    }
    public class TStatusBar : TWinControl
    {
        public TStatusBar(System.ComponentModel.Component AOwner) : base(AOwner) { Panels = new TStatusPanels((System.Windows.Forms.StatusStrip)FControl); }
        protected internal override System.Windows.Forms.Control CreateNative() => new System.Windows.Forms.StatusStrip();
        public TStatusPanels Panels { get; }
    }
    public static partial class TComponentHelper
    {
        /// <summary>A new component of the class the class reference stands for, with the owner given.</summary>
        public static System.ComponentModel.Component Create(Borland.Delphi.TClass ComponentClass, System.ComponentModel.Component AOwner) =>
            (System.ComponentModel.Component)Activator.CreateInstance(ComponentClass.InstanceType(), AOwner);
    }
}
