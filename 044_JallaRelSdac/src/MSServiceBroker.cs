/*
 * Declares the Service Broker callbacks for the start and end of a conversation and for message
 * arrival, plus a three-value message validation enumeration.
 */
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSServiceBroker")]
	public delegate void TMSConversationBeginEvent(object Sender, TMSConversation Conversation);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSServiceBroker")]
	public delegate void TMSConversationEndEvent(object Sender, TMSConversation Conversation, string ErrorMessage, int ErrorCode);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSServiceBroker")]
	public delegate void TMSMessageEvent(object Sender);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSServiceBroker")]
	public enum TMSMessageValidation : byte {
		mvEmpty = 0,	// $0000
		mvNone = 1,	// $0001
		mvXML = 2,	// $0002
	}
}
