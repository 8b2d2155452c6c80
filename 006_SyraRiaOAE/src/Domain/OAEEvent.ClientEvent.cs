using AuthenTec.DotNetClientLib;

namespace SyraRia.OAE.Domain
{
    public partial class OAEEvent
    {
        /// <summary>
        /// Reads a sensor notification: biometric and prompt events are handled as such, a sensor
        /// arrival or removal becomes the matching event type.
        /// </summary>
        private void InterpretClientEvent(AFSSEvent sensorEvent)
        {
            switch (sensorEvent.EventType)
            {
                case eAFSSEventType.Biometric:
                    HandleBiometricEvent((AFSSBiometricEvent)sensorEvent);
                    break;
                case eAFSSEventType.Prompt:
                    HandlePromptEvent(sensorEvent.Prompt);
                    break;
                case eAFSSEventType.SensorArrival:
                    m_eventType = eOAEEventType.OAE_Event_SensorDetected;
                    m_eventDescription = m_eventType.ToString();
                    break;
                case eAFSSEventType.SensorRemoval:
                    m_eventType = eOAEEventType.OAE_Event_SensorRemoved;
                    m_eventDescription = m_eventType.ToString();
                    break;
            }
        }
    }
}
