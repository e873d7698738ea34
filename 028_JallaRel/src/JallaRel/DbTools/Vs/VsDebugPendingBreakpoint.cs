/*
 * Adapts a Visual Studio pending breakpoint request to the tool's own breakpoint object. The
 * constructor accepts only file-and-line requests. It resolves the request's document position to
 * a known document and a start line and column, then asks the engine's debug engine to create an
 * IBreakpoint for that spot. Bind asks that breakpoint to bind and, depending on the resulting
 * status, records a bound or error breakpoint and reports it to the engine as an event. The other
 * guarded interface methods first check the pending state: once Delete has run, the state is
 * PBPS_DELETED and they return E_BP_DELETED instead of touching the lists and engine that Dispose
 * has cleared.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;
using SystemDebugging = System.Diagnostics.Debugger;

namespace JallaRel.DbTools.Vs
{
	public class VsDebugPendingBreakpoint : IDebugPendingBreakpoint2,
		IDisposable
	{
		/// <summary>
		/// Failures are thrown rather than returned as HRESULTs, so construction fails for any
		/// request that is not a code file/line breakpoint, whose document is unknown, or whose
		/// breakpoint cannot be created.
		/// </summary>
		public VsDebugPendingBreakpoint( VsDebugEngine engine, IDebugBreakpointRequest2 bpRequest )
		{
			m_engine = engine;
			m_request = bpRequest;

			int retVal = VSConstants.S_OK;
			// One-element arrays serve as the out buffers that the COM-style request calls fill
			// in.
			enum_BP_LOCATION_TYPE[] bpType = new enum_BP_LOCATION_TYPE[1];
			BP_REQUEST_INFO[] requestInfo = new BP_REQUEST_INFO[1];

			retVal = m_request.GetLocationType( bpType );
			if ( ( retVal != VSConstants.S_OK ) ||
				 ( bpType[0] != enum_BP_LOCATION_TYPE.BPLT_CODE_FILE_LINE ) )
				throw new Exception( "PBP: Invalid breakpoint type or location type!" );

			retVal = m_request.GetRequestInfo( enum_BPREQI_FIELDS.BPREQI_BPLOCATION, requestInfo );
			if ( retVal != VSConstants.S_OK )
				throw new Exception( "PBP: Couldn't retrieve BP request info!" );

			// GetRequestInfo may leave fields unfilled, and the returned dwFields mask says which
			// were set, so the location bit must be present before bpLocation is read.
			if ( ( requestInfo[0].dwFields & enum_BPREQI_FIELDS.BPREQI_BPLOCATION ) == 0 )
				throw new Exception( "PBP: There is no 'Location' field in the request!" );

			// The location type inside the request info must agree with the one reported earlier
			// by GetLocationType.
			if ( requestInfo[0].bpLocation.bpLocationType != (uint)bpType[0] )
				throw new Exception( "PBP: Invalid breakpoint type or location type!" );

			Marshal.PtrToStringUni( requestInfo[0].bpLocation.unionmember1 );

			// Get file moniker
			IDebugDocumentPosition2 docPos = 
				Marshal.GetObjectForIUnknown( requestInfo[0].bpLocation.unionmember2 ) as IDebugDocumentPosition2;

			// Marshal.Release drops one COM reference on the raw pointer; later calls go through
			// the managed docPos obtained from it above.
			Marshal.Release( requestInfo[0].bpLocation.unionmember2 );

			string monikerFile = string.Empty;
			retVal = docPos.GetFileName( out monikerFile );
			if ( retVal != VSConstants.S_OK )
				throw new Exception( "PBP: Couldn't retrieve document moniker!" );

			// The moniker must name a document that the document service already holds, otherwise
			// construction fails.
			IDocument document = ServiceManager.Documents.FindDocument( monikerFile );
			if ( document == null )
				throw new Exception( "PBP: Document was not found!" );

			// Get the document range to create a breakpoint
			TEXT_POSITION[] startPos = new TEXT_POSITION[1];
			TEXT_POSITION[] endPos = new TEXT_POSITION[1];

			// Only the start position is used below; the end position is fetched but not read.
			retVal = docPos.GetRange( startPos, endPos );
			if ( retVal != VSConstants.S_OK )
				throw new Exception( "PBP: Couldn't retrieve source range!" );

			// Set up breakpoint request
			string language = string.Empty;

			if ( !string.IsNullOrEmpty( document.FileName ) )
				language = Path.GetExtension( monikerFile ).Trim( '.' ).ToLower();
			// The provider id comes from the document's connection support, so the document is
			// expected to implement IConnectable.
			Guid connProviderId = Guid.Empty;
			connProviderId = ( document as IConnectable ).ConnectionSupport.Provider;

			BreakpointRequest request =
				new BreakpointRequest( m_engine.DebugEngine.GetType().GUID, monikerFile, connProviderId,
									   new Point( (int)startPos[0].dwColumn, (int)startPos[0].dwLine ) );

			m_breakpoint = m_engine.DebugEngine.CreateBreakpoint( request );
			if ( m_breakpoint == null )
				throw new Exception( "PBP: Breakpoint couldn't be created!" );

			// Both lists start empty and are filled only by Bind.
			m_boundList = new ArrayList();
			m_errorList = new ArrayList();
		}

		#region IDebugPendingBreakpoint2 Members

		/// <summary>
		/// The underlying breakpoint is told to bind only while its status is Pending. The status
		/// after that chooses the outcome: Bound adds a VsDebugBoundBreakpoint carrying the current
		/// pending state, Invalid adds an error breakpoint, and any other status returns E_FAIL
		/// with nothing recorded or sent. Each call that ends in Bound or Invalid appends one more
		/// entry, and the events below depend on the whole lists, not only on this call.
		/// </summary>
		public int Bind()
		{
			int retVal = VsDebugConstants.E_BP_DELETED;

			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				if ( m_breakpoint.Status == BreakpointStatus.Pending )
					m_breakpoint.Bind();

				if ( m_breakpoint.Status == BreakpointStatus.Bound )
				{
					// Create new bound bp and add to list
					m_boundList.Add( new VsDebugBoundBreakpoint( m_engine.DebugProgram, this,
						m_breakpoint, m_request, m_engine, (uint)m_state.state ) );
				}
				else if ( m_breakpoint.Status == BreakpointStatus.Invalid )
				{
					// Create new error bp and add to list
					m_errorList.Add( new VsDebugErrorBreakpoint( m_engine.DebugProgram, this, m_request ) );
				}
				else
					return VSConstants.E_FAIL;

				// The error event carries a newly created error breakpoint rather than an entry
				// taken from m_errorList.
				if ( m_errorList.Count != 0 )
					m_engine.SendEvent( DebugEvent.BreakpointError, new VsDebugErrorBreakpoint(
						m_engine.DebugProgram, this, m_request ) );

				// BreakpointBound is sent with an enumerator over every bound breakpoint recorded
				// so far.
				if ( m_boundList.Count != 0 )
					m_engine.SendEvent( DebugEvent.BreakpointBound, new VsDebugBreakpointEnumerator(
						m_boundList ), this );

				retVal = VSConstants.S_OK;
			}

			return retVal;
		}

		/// <summary>
		/// Bindability is never reported: a live breakpoint returns E_NOTIMPL and ppErrorEnum stays
		/// null.
		/// </summary>
		public int CanBind( out IEnumDebugErrorBreakpoints2 ppErrorEnum )
		{
			ppErrorEnum = null;

			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
				retVal = VSConstants.E_NOTIMPL;

			return retVal;
		}

		/// <summary>
		/// Bound breakpoints must be deleted before Dispose, because Dispose nulls m_boundList. The
		/// state is set to deleted afterwards, so every later guarded call, including a second
		/// Delete, returns E_BP_DELETED.
		/// </summary>
		public int Delete()
		{
			int retVal = VsDebugConstants.E_BP_DELETED;

			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				// Delete all bound bps
				for ( int i = 0; i < m_boundList.Count; i++ )
				{
					( m_boundList[i] as IDebugBoundBreakpoint2 ).Delete();
				}

				Dispose();

				// Set state BPS_DELETED
				m_state.state = enum_PENDING_BP_STATE.PBPS_DELETED;
				retVal = VSConstants.S_OK;
			}
			
			return retVal;
		}

		/// <summary>
		/// The enumerator covers the bound breakpoints recorded by Bind; it is empty until some
		/// Bind call reaches Bound.
		/// </summary>
		public int EnumBoundBreakpoints( out IEnumDebugBoundBreakpoints2 ppEnum )
		{
			ppEnum = null;

			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				// Returns the list of bound bps
				ppEnum = new VsDebugBreakpointEnumerator( m_boundList );
				retVal = VSConstants.S_OK;
			}

			return retVal;
		}

		/// <summary>
		/// The bpErrorType filter is not applied; every recorded error breakpoint is enumerated.
		/// </summary>
		public int EnumErrorBreakpoints( enum_BP_ERROR_TYPE bpErrorType, out IEnumDebugErrorBreakpoints2 ppEnum )
		{
			ppEnum = null;

			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				ppEnum = new VsDebugBreakpointEnumerator( m_errorList );
				retVal = VSConstants.S_OK;
			}

			return retVal;
		}

		/// <summary>
		/// This call is not guarded by the deleted state, so after Delete it returns null because
		/// Dispose cleared m_request.
		/// </summary>
		public int GetBreakpointRequest( out IDebugBreakpointRequest2 ppBPRequest )
		{
			ppBPRequest = m_request;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The whole state struct, including the virtualized flag, is copied into the caller's
		/// first element; this also works after deletion.
		/// </summary>
		public int GetState( PENDING_BP_STATE_INFO[] pState )
		{
			pState[0] = m_state;
			return VSConstants.S_OK;
		}

		public int SetCondition( BP_CONDITION bpCondition )
		{
			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				// Condition is not supported, return E_NOTIMPL to disable
				retVal = VSConstants.E_NOTIMPL;
			}

			return retVal;
		}

		public int SetPassCount( BP_PASSCOUNT bpPassCount )
		{
			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				// Pass count is not supported, return E_NOTIMPL to disable
				retVal = VSConstants.E_NOTIMPL;
			}

			return retVal;
		}

		/// <summary>
		/// Three places are updated in order: the pending state, the underlying breakpoint's
		/// Enabled flag (written only when it differs), and each bound breakpoint, which receives
		/// the raw fEnable value. Any nonzero fEnable counts as enabling.
		/// </summary>
		public int Enable( int fEnable )
		{
			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				// Set pending breakpoint state
				if ( fEnable != 0 )
					m_state.state = enum_PENDING_BP_STATE.PBPS_ENABLED;
				else
					m_state.state = enum_PENDING_BP_STATE.PBPS_DISABLED;

				bool enabled = ( fEnable != 0 ) ? true : false;
				if ( enabled != m_breakpoint.Enabled )
					m_breakpoint.Enabled = enabled;

				// Enable/disable all bound breakpoints
				for ( int i = 0; i < m_boundList.Count; i++ )
				{
					( m_boundList[i] as IDebugBoundBreakpoint2 ).Enable( fEnable );
				}

				retVal = VSConstants.S_OK;
			}

			return retVal;
		}

		/// <summary>
		/// Only the PBPSF_VIRTUALIZED bit of the stored state changes; within this class it is read
		/// back only through GetState.
		/// </summary>
		public int Virtualize( int fVirtualize )
		{
			int retVal = VsDebugConstants.E_BP_DELETED;
			if ( m_state.state != enum_PENDING_BP_STATE.PBPS_DELETED )
			{
				if ( fVirtualize != 0 )
					m_state.Flags |= enum_PENDING_BP_STATE_FLAGS.PBPSF_VIRTUALIZED;
				else
					m_state.Flags &= ~enum_PENDING_BP_STATE_FLAGS.PBPSF_VIRTUALIZED;

				retVal = VSConstants.S_OK;
			}

			return retVal;
		}

		#endregion

		/// <summary>
		/// Dispose clears the lists and drops the references, but it neither deletes bound
		/// breakpoints nor changes the state; Delete does both around it. A repeat call is harmless
		/// because the null checks skip lists that are already gone.
		/// </summary>
		public void Dispose()
		{
			if ( m_boundList != null )
			{
				m_boundList.Clear();
				m_boundList = null;
			}

			if ( m_errorList != null )
			{
				m_errorList.Clear();
				m_errorList = null;
			}

			m_breakpoint = null;

			m_engine = null;
			m_request = null;
		}

		private VsDebugEngine				m_engine = null;
		private IDebugBreakpointRequest2	m_request = null;
		/// <summary>
		/// Starts as the struct default and changes only through Enable, Virtualize and Delete.
		/// </summary>
		private PENDING_BP_STATE_INFO		m_state;

		private IBreakpoint	m_breakpoint = null;
		private ArrayList	m_boundList;	// VsDebugBoundBreakpoint
		private ArrayList	m_errorList;	// VsDebugErrorBreakpoint
	}
}
