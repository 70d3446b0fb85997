/*
 * Event data carrying one flag, fixed at construction and read-only afterwards, that tells
 * handlers whether the AST connection was lost.
 */
using System;

namespace dorlanix.Info
{
    public class ASTConnectionEventArgs : EventArgs
    {
        private bool isASTConnectionLost;

        public bool IsASTConnectionLost
        {
            get { return this.isASTConnectionLost; }
        }
        
        public ASTConnectionEventArgs(bool isASTConnectionLost)
        {
            this.isASTConnectionLost = isASTConnectionLost;            
        }
    }
}
