/*
 * Declares the state an Oracle constraint exposes: settable Enabled, Deferrable, Deferred,
 * Validated and Rely values, plus read-only Generated, Bad, Modified and Type.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	interface IOracleConstraint : IMetaDataObject
	{
		bool Enabled { get; set; }
		string Deferrable { get; set; }
		string Deferred { get; set; }
		bool Validated { get; set; }
		string Generated { get; }
		bool Bad { get; }
		bool Rely { get; set; }
		DateTime Modified { get; }
		string Type { get; }
	}
}
