/*
 * Presents one evaluated expression to the Visual Studio debugger as a property, holding the stack
 * frame it was evaluated in, the expression text and its evaluated string. AddProperty adds
 * children: each is a child VsDebugProperty that points back to this one, stored inside a
 * prefilled DEBUG_PROPERTY_INFO. EnumChildren hands that list to VsDebugPropertyEnumerator, which
 * trims the fields for each request. GetPropertyInfo answers for the property itself, and
 * SetValueAsString writes a new value through the frame and then re-reads the evaluated text.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;
using SystemDebugging = System.Diagnostics.Debugger;
using System.Collections;

namespace JallaRel.DbTools.Vs
{
	public class VsDebugProperty : IDebugProperty2,
		IDisposable
	{
		#region Construction / Disposing

		/// <summary>
		/// parent is null for a top-level property, and GetParent returns it as is.
		/// </summary>
		public VsDebugProperty( IStackFrame frame, string code, string parsed, VsDebugProperty parent )
		{
			m_frame = frame;
			m_exprCode = code;
			m_exprParsed = parsed;
			m_parent = parent;
		}

		/// <summary>
		/// The list is created when the first child is added, so a property with no children keeps
		/// m_propertyArray null, which EnumChildren reports as E_NOTIMPL. Name and full name are
		/// both the code text, and the child shares this property's frame.
		/// </summary>
		public void AddProperty( string code, string parsed )
		{
			if ( m_propertyArray == null )
				m_propertyArray = new ArrayList();
			DEBUG_PROPERTY_INFO prop = new DEBUG_PROPERTY_INFO();
			prop.pProperty = new VsDebugProperty( m_frame, code, parsed, this );
			prop.bstrFullName = code;
			prop.bstrName = code;
			prop.bstrValue = parsed;
			prop.dwFields = ( enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE |
									enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME |
									enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME |
									enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP );

			m_propertyArray.Add( prop );
		}

		public void Dispose()
		{
			// Only the frame and the children are dropped; the parent link and the expression
			// strings stay.
			m_frame = null;
			m_propertyArray = null;
		}

		#endregion

		#region IDebugProperty2 Members

		/// <summary>
		/// dwFields goes to the enumerator, which intersects it with each stored entry's flags;
		/// radix, filters and timeout are not used.
		/// </summary>
		public int EnumChildren( enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, ref Guid guidFilter,
									 enum_DBG_ATTRIB_FLAGS dwAttribFilter, string pszNameFilter,
									 uint dwTimeout, out IEnumDebugPropertyInfo2 ppEnum )
		{
			ppEnum = null;
			if ( m_propertyArray == null )
				return VSConstants.E_NOTIMPL;
			ppEnum = new VsDebugPropertyEnumerator( m_propertyArray, dwFields );
			return VSConstants.S_OK;
		}

		public int GetDerivedMostProperty( out IDebugProperty2 ppDerivedMost )
		{
			ppDerivedMost = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetExtendedInfo( ref Guid guidExtendedInfo, out object pExtendedInfo )
		{
			pExtendedInfo = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetMemoryBytes( out IDebugMemoryBytes2 ppMemoryBytes )
		{
			ppMemoryBytes = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetMemoryContext( out IDebugMemoryContext2 ppMemory )
		{
			ppMemory = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetParent( out IDebugProperty2 ppParent )
		{
			ppParent = m_parent;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Only the first element is filled, and its dwFields ends up as exactly the requested
		/// subset of full name, name, value and property. For example, a request for NAME|VALUE
		/// yields bstrName from the code, bstrValue from the parsed text, and dwFields NAME|VALUE.
		/// Type and attributes are never filled.
		/// </summary>
		public int GetPropertyInfo( enum_DEBUGPROP_INFO_FLAGS dwFields, uint dwRadix, uint dwTimeout,
										IDebugReference2[] rgpArgs, uint dwArgCount,
										DEBUG_PROPERTY_INFO[] pPropertyInfo )
		{
			// The mask is reset first so that bits left in the caller's buffer cannot appear in
			// the answer.
			pPropertyInfo[0].dwFields = 0;
			if ( ( dwFields & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME ) != 0 )
			{
				pPropertyInfo[0].bstrFullName = m_exprCode;
				pPropertyInfo[0].dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME;
			}

			if ( ( dwFields & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME ) != 0 )
			{
				pPropertyInfo[0].bstrName = m_exprCode;
				pPropertyInfo[0].dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME;
			}

			if ( ( dwFields & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE ) != 0 )
			{
				pPropertyInfo[0].bstrValue = m_exprParsed;
				pPropertyInfo[0].dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE;
			}

			if ( ( dwFields & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP ) != 0 )
			{
				pPropertyInfo[0].pProperty = this;
				pPropertyInfo[0].dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
			}

			return VSConstants.S_OK;
		}

		public int GetReference( out IDebugReference2 ppReference )
		{
			ppReference = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetSize( out uint pdwSize )
		{
			pdwSize = 0;
			return VSConstants.E_NOTIMPL;
		}

		public int SetValueAsReference( IDebugReference2[] rgpArgs, uint dwArgCount, IDebugReference2 pValue, uint dwTimeout )
		{
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// ModifyVariable receives the code text itself as the target. When it succeeds, the stored
		/// value is re-evaluated so that later GetPropertyInfo calls show the new text. Radix and
		/// timeout are not used.
		/// </summary>
		public int SetValueAsString( string pszValue, uint dwRadix, uint dwTimeout )
		{
			if ( !m_frame.ModifyVariable( m_exprCode, pszValue ) )
				return VsDebugConstants.E_SETVALUE_VALUE_CANNOT_BE_SET;

			m_frame.EvaluateExpression( m_exprCode, out m_exprParsed );

			return VSConstants.S_OK;
		}

		#endregion

		private IStackFrame	m_frame;
		private string		m_exprCode = null;
		private string		m_exprParsed = null;

		private ArrayList	m_propertyArray = null;
		private VsDebugProperty m_parent = null;
	}
}
