using Sydenor.Backend.Device.Ble.Characteristic;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Ble.Elite
{
    /// <summary>
    /// Represents an Elite SQUARE button event.
    /// </summary>
    public class EliteSquareButtonEvent : IEquatable<EliteSquareButtonEvent>
    {
        /// <summary>
        /// Gets the button number where the button is located.
        /// </summary>
        public int ButtonNumber { get; }

        /// <summary>
        /// Gets a value indicating whether the button was pressed. If false, the button was released.
        /// </summary>
        public bool IsPressed { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EliteSquareButtonEvent"/> class.
        /// </summary>
        /// <param name="buttonNumber">The button number (1-20).</param>
        /// <param name="isPressed"><c>true</c> if the button was pressed; <c>false</c> if released.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when buttonNumber is not between 1 and 20.</exception>
        public EliteSquareButtonEvent(int buttonNumber, bool isPressed)
        {
            // Ten counter bytes with two nibbles each give exactly 20 buttons.
            if (buttonNumber < 1 || buttonNumber > 20)
            {
                throw new ArgumentOutOfRangeException(nameof(buttonNumber), "Button number must be between 1 and 20");
            }

            ButtonNumber = buttonNumber;
            IsPressed = isPressed;
        }

        public bool Equals(EliteSquareButtonEvent other)
        {
            // Two events are equal when number and press state match, so repeated states compare
            // equal.
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return ButtonNumber == other.ButtonNumber && IsPressed == other.IsPressed;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EliteSquareButtonEvent);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(ButtonNumber, IsPressed);
        }
    }


    /// <summary>
    /// Represents the value read from the BLE characteristic EliteStatusButtonsBike.
    /// </summary>
    public class EliteSquareButtonEventsValue : SuccessOnlyCharacteristicValue
    {
        /// <summary>
        /// Gets the list of button events that occurred on the Elite SQUARE device.
        /// </summary>
        public IReadOnlyList<EliteSquareButtonEvent> ButtonEvents { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EliteSquareButtonEventsValue"/> class by parsing the data received from the BLE characteristic EliteStatusButtonsBike.
        /// </summary>
        /// <param name="data">The raw data received from the EliteStatusButtonsBike characteristic. Must be at least 11 bytes long.</param>
        /// <exception cref="ArgumentException">Thrown when the data array is null or shorter than required length.</exception>
        public EliteSquareButtonEventsValue(byte[] data) : base(BleApi.Characteristics.EliteStatusButtonsBike, data)
        {
            if (data == null || data.Length < 11) // 1 + 10 bytes for button events
            {
                throw new ArgumentException("StatusButtonsBike data must be at least 11 bytes (page selector + 10 counters).", nameof(data));
            }

            // Byte 0: Number of available 'page selector' pages
            if (data[0] != 0x00)
            {
                // Only page 0 is supported for parsing button events
                throw new ArgumentException("Only page 0 is supported for parsing button events.", nameof(data));
            }

            // Capacity 20 matches the two buttons per counter byte.
            List<EliteSquareButtonEvent> events = new List<EliteSquareButtonEvent>(20);
            int currentButtonNumber = 1;
            // Only 10 counters at offset 1..10
            var maxIndex = 10;
            // Indices 1..10 inclusive; byte 0 is the page selector checked above.
            for (int i = 1; i < 1 + maxIndex; i++)
            {
                // Low nibble holds the odd-numbered button; for example 0x31 in byte 1 gives
                // button 1 count 1 and button 2 count 3.
                byte lowByte = (byte)(data[i] & 0x0F);
                events.Add(CreateButtonEvent(currentButtonNumber++, lowByte));

                // High nibble holds the even-numbered button of the pair.
                byte highByte = (byte)((data[i] & 0xF0) >> 4);
                events.Add(CreateButtonEvent(currentButtonNumber++, highByte));
            }

            ButtonEvents = events.AsReadOnly();
        }

        private static EliteSquareButtonEvent CreateButtonEvent(int buttonNumber, byte count)
        {
            // An odd counter means pressed, an even one released; with count 3 the button is
            // pressed, with 4 it is released.
            bool isPressed = count % 2 != 0;
            return new EliteSquareButtonEvent(buttonNumber, isPressed);
        }
    }
}
