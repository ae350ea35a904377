/*
 * Holds a received server message together with an optional handler for that message.
 */
using UnityEngine;
using System;
namespace Message
{
    class SCNetMsgEventArgs
    {
        public SCNetMsgBaseAck msg;
        public Action<SCNetMsgBaseAck> handler = null;
        public SCNetMsgEventArgs(SCNetMsgBaseAck _msg)
        {
            msg = _msg;
        }
    }
}
