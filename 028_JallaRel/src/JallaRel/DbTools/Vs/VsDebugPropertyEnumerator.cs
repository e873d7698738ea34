/*
 * Walks a list of DEBUG_PROPERTY_INFO entries for the debugger with a single cursor. Next hands
 * out each entry as a fresh struct holding only the fields set both on the stored entry and in the
 * flags given at construction. Clone starts a new enumerator over the same list and flags with its
 * cursor at zero, and Reset moves this one back to the start.
 */
using System;
using Microsoft.VisualStudio.Debugger.Interop;
using System.Collections;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs
{
	public class VsDebugPropertyEnumerator : IEnumDebugPropertyInfo2,
		IDisposable
	{
		public VsDebugPropertyEnumerator( ArrayList array, enum_DEBUGPROP_INFO_FLAGS flags )
		{
			m_array = array;
			m_flags = flags;
		}

		#region IEnumDebugPropertyInfo2 Members

		public int Clone( out IEnumDebugPropertyInfo2 ppEnum )
		{
			ppEnum = new VsDebugPropertyEnumerator( m_array, m_flags );
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The count is the whole list size, whatever the cursor position.
		/// </summary>
		public int GetCount( out uint pceltCount )
		{
			pceltCount = (uint)m_array.Count;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Next returns E_FAIL if the cursor is already at or past the end, S_FALSE when fewer than
		/// celt entries remain, and S_OK otherwise. For example, with 3 entries and the cursor at
		/// 0, Next(5) fills rgelt[0..2], sets pceltFetched to 3 and returns S_FALSE; a further call
		/// returns E_FAIL.
		/// </summary>
		public int Next( uint celt, DEBUG_PROPERTY_INFO[] rgelt, out uint pceltFetched )
		{
			pceltFetched = 0;
			if ( m_currindex >= m_array.Count )
				return VSConstants.E_FAIL;
			while ( ( pceltFetched < celt ) && ( m_currindex < m_array.Count ) )
			{
				DEBUG_PROPERTY_INFO prop = new DEBUG_PROPERTY_INFO();
				DEBUG_PROPERTY_INFO current = (DEBUG_PROPERTY_INFO)m_array[m_currindex];
				prop.dwFields = 0;
				// A field is copied only when both masks carry its bit; for example, an entry with
				// VALUE|NAME and flags NAME|TYPE yields just the name.
				if ( ( ( current.dwFields & m_flags ) & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME ) != 0 )
				{
					prop.dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_FULLNAME;
					prop.bstrFullName = current.bstrFullName;
				}
				if ( ( ( current.dwFields & m_flags ) & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE ) != 0 )
				{
					prop.dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE;
					prop.bstrValue = current.bstrValue;
				}
				if ( ( ( current.dwFields & m_flags ) & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE ) != 0 )
				{
					prop.dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE;
					prop.bstrType = current.bstrType;
				}
				if ( ( ( current.dwFields & m_flags ) & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME ) != 0 )
				{
					prop.dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME;
					prop.bstrName = current.bstrName;
				}
				if ( ( ( current.dwFields & m_flags ) & enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP ) != 0 )
				{
					prop.dwFields |= enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP;
					prop.pProperty = current.pProperty;
				}

				rgelt[pceltFetched] = prop;
				pceltFetched++;
				m_currindex++;
			}

			if ( pceltFetched != celt )
				return VSConstants.S_FALSE;

			return VSConstants.S_OK;
		}

		public int Reset()
		{
			m_currindex = 0;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The cursor advances by celt with no limit and may land beyond the count, after which
		/// Next and Skip return E_FAIL.
		/// </summary>
		public int Skip( uint celt )
		{
			if ( m_currindex >= m_array.Count )
				return VSConstants.E_FAIL;
			m_currindex += (int)celt;
			return VSConstants.S_OK;
		}

		#endregion

		public void Dispose()
		{
			m_array = null;
		}

		private ArrayList	m_array;
		private int			m_currindex = 0;
		private enum_DEBUGPROP_INFO_FLAGS	m_flags;
	}
}
