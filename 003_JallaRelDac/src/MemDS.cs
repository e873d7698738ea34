/*
 * Sets value limits on the fields of the TMemDataSet it is built with, and holds an optional
 * updater. The constructor stores the owning dataset and then calls the overridable
 * CreateDataSetUpdater. SetDataSetUpdater, FreeDataSetUpdater and Dispose share the FUpdater slot,
 * and each frees any updater it holds before replacing or dropping it. SetNumberRange reads both
 * the dataset field and its data-level descriptor to set precision and min/max bounds. The
 * remaining object-level methods pass their calls through to TObjectHelper.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using TClass = Borland.Delphi.__na21253d601aa31a4612b438b;
using TFieldClass = Borland.Vcl.TField.__n0a334d9a714ffb93c2afa89e;

namespace JallaRel.Dac;

public class MemDSUniqueType : TUniqueTypeModifier
{
    public MemDSUniqueType()
    {
    }
}

[TUnitName("JallaRel.Dac.MemDS")]
public partial class TDataSetService : IDisposable
{
    protected internal TMemDataSet FDataset;
    protected internal TDataSetUpdater FUpdater;
    /// <summary>
    /// Set by Dispose, so a second Dispose call frees nothing.
    /// </summary>
    protected internal bool Disposed_;

    protected internal virtual void CreateDataSetUpdater()
    {
    }

    /// <summary>
    /// The previous updater is freed first, so the service holds only the value passed in.
    /// </summary>
    protected internal virtual void SetDataSetUpdater(TDataSetUpdater Value)
    {
        FreeDataSetUpdater();
        FUpdater = Value;
    }

    protected internal void FreeDataSetUpdater()
    {
        FUpdater?.Free();
        // Clearing the reference stops a later call, such as from Dispose, from freeing the same
        // updater again.
        FUpdater = null;
    }

    /// <summary>
    /// Does nothing for other data types, or when the dataset has no field with this name.
    /// </summary>
    protected internal virtual void SetNumberRange(TFieldDef FieldDef)
    {
        if (FieldDef.DataType is TFieldType.ftSmallint or TFieldType.ftInteger or TFieldType.ftFloat or TFieldType.ftLargeint)
        {
            var field = FDataset.FindField(FieldDef.Name);
            if (field != null)
            {
                // Checked before the descriptor's Length and Scale are used to set bounds.
                FDataset.CheckFieldCompatibility(field, FieldDef);
                var fieldDesc = FDataset.Data.FindField(FieldDef.Name);
                if (FieldDef.DataType is TFieldType.ftSmallint or TFieldType.ftInteger)
                {
                    if (!(field is TIntegerField))
                        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemDS.pas", 4331);
                    var integerField = field as TIntegerField;
                    // Length acts as a digit count here: a Length of 5 gives 10^5 - 1 = 99999, and
                    // a MinValue of -99999.
                    integerField.MaxValue = (int)(checked((long)Math.Round(Borland.Vcl.Units.Math.IntPower(10d, (int)fieldDesc.Length))) - 1L);
                    integerField.MinValue = -integerField.MaxValue;
                }
                else if (FieldDef.DataType == TFieldType.ftLargeint)
                {
                    if (!(field is TLargeintField))
                        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemDS.pas", 4337);
                    var largeintField = field as TLargeintField;
                    // A Length of 19 makes 10^19 exceed the long range, so the checked conversion
                    // throws OverflowException.
                    largeintField.MaxValue = checked((long)Math.Round(Borland.Vcl.Units.Math.IntPower(10d, (int)fieldDesc.Length))) - 1L;
                    largeintField.MinValue = -largeintField.MaxValue;
                }
                else
                {
                    // Only lengths from 1 to 15 set float bounds; any other length leaves the
                    // field's precision and limits unchanged.
                    if (fieldDesc.Length > 0 && fieldDesc.Length <= 15)
                    {
                        if (!(field is TFloatField))
                            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", @"D:\Projects\Delphi\Dac\Source\MemDS.pas", 4343);
                        var floatField = field as TFloatField;
                        floatField.Precision = (int)fieldDesc.Length;
                        // With Length 10 and Scale 2, the maximum is 10^8 - 10^-2 = 99999999.99.
                        double maxValue = Borland.Vcl.Units.Math.IntPower(10d, (int)fieldDesc.Length - (int)fieldDesc.Scale) - Borland.Vcl.Units.Math.IntPower(10d, -(int)fieldDesc.Scale);
                        // An infinite or NaN bound throws OverflowException instead of being
                        // stored.
                        floatField.MaxValue = !double.IsInfinity(maxValue) && !double.IsNaN(maxValue) ? maxValue : throw new OverflowException();
                        double minValue = -floatField.MaxValue;
                        floatField.MinValue = !double.IsInfinity(minValue) && !double.IsNaN(minValue) ? minValue : throw new OverflowException();
                    }
                }
            }
        }
    }

    [return: TAliasType(typeof(TFieldClass))]
    protected internal virtual TFieldClass GetFieldClass(TFieldType FieldType)
    {
        // The field type's ordinal indexes the default field class table directly.
        return Borland.Vcl.Units.Db.DefaultFieldClasses[(int)FieldType];
    }

    protected internal virtual void PreInitCursor()
    {
    }

    public TDataSetService(TMemDataSet AOwner)
    {
        FDataset = AOwner;
        // Runs after FDataset is set, so an override can use the owning dataset; the base method
        // creates no updater.
        CreateDataSetUpdater();
    }

    public virtual void Dispose()
    {
        if (!Disposed_)
        {
            FreeDataSetUpdater();
            Disposed_ = true;
        }
    }

    /// <summary>
    /// Accepts no property: returns false for any Prop and ignores Value.
    /// </summary>
    public virtual bool SetProp(int Prop, [In()] [Borland.Vcl.Variant] object Value)
    {
        var Result = false;
        return Result;
    }

    /// <summary>
    /// Returns false for any Prop and leaves Value unchanged.
    /// </summary>
    public virtual bool GetProp(int Prop, [Borland.Vcl.Variant] ref object Value)
    {
        var Result = false;
        return Result;
    }

    /// <summary>
    /// This and the following methods delegate to TObjectHelper; the static ones cast Self to
    /// TClass first.
    /// </summary>
    public void Free()
    {
        TObjectHelper.Free(this);
    }

    [return: TAliasType(typeof(TClass))]
    public TClass ClassType()
    {
        return TObjectHelper.ClassType(this);
    }

    [TMethod(4u)]
    public static string ClassName(bs Self)
    {
        return TObjectHelper.ClassName((TClass)Self);
    }

    [TMethod(4u)]
    public static bool ClassNameIs(bs Self, [In()] string Name)
    {
        return TObjectHelper.ClassNameIs((TClass)Self, Name);
    }

    [TMethod(4u)]
    [return: TAliasType(typeof(TClass))]
    public static TClass ClassParent(bs Self)
    {
        return TObjectHelper.ClassParent((TClass)Self);
    }

    [TMethod(4u)]
    public static Type ClassInfo(bs Self)
    {
        return TObjectHelper.ClassInfo((TClass)Self);
    }

    [TMethod(4u)]
    public static bool InheritsFrom(bs Self, TClass AClass)
    {
        return TObjectHelper.InheritsFrom((TClass)Self, AClass);
    }

    [TMethod(4u)]
    public static MemberInfo MethodAddress(bs Self, [In()] string AName)
    {
        return TObjectHelper.MethodAddress((TClass)Self, AName);
    }

    [TMethod(4u)]
    public static string MethodName(bs Self, MemberInfo ACode)
    {
        return TObjectHelper.MethodName((TClass)Self, ACode);
    }

    public object FieldAddress([In()] string AName)
    {
        return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
        TObjectHelper.Dispatch(this, ref Message);
    }
}
