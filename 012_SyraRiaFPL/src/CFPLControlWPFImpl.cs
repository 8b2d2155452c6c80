using System.Windows;
using System.Windows.Controls;

using TSLogAdapter;
using BioLayerAdapter;
using System.Windows.Interop;

namespace SyraRia.FPL
{
    class CFPLControlWPFImpl
    {
        #region public methods

        /// <summary>
        /// Every class logs under the same "SyraRiaFPL" log name.
        /// </summary>
        TSLogNet m_objLogger = new TSLogNet("SyraRiaFPL");
        
                
        #endregion
    }
}
