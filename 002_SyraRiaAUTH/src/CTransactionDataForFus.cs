/*
 * Derives from CTransactionData without adding members; construction defers entirely to the base
 * constructor.
 */
namespace SyraRia.AUTH
{
    public class CTransactionDataForFus : CTransactionData
    {
        /// Main constructor
        public CTransactionDataForFus() : base()
        {

        }
    }
};
