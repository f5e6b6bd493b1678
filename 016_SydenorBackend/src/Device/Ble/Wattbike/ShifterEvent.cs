/*
 * Immutable record of one shifter input: which side, which button and what kind of event, all
 * fixed by the constructor.
 */
namespace Sydenor.Backend.Device.Ble.Wattbike
{
    public class ShifterEvent
    {
        public ShifterSide Side { get; }
        public ShifterButton ButtonPressed { get; }
        public ShifterEventType EventType { get; }
        
        public ShifterEvent(ShifterSide side, ShifterButton buttonPressed, ShifterEventType eventType)
        {
            Side = side;
            ButtonPressed = buttonPressed;
            EventType = eventType;
        }
    }
}
