using System;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wss.Model
{
    /// <summary>
    /// Describes all properties of WS/S.
    /// </summary>
    public sealed class WssDeviceDescriptor : IAnalogDeviceDescriptor
    {
        /// <summary>
        /// Liczba wyjść z urządzenia ( zawsze 0 )
        /// </summary>
        public int NumberOfOutputChannels => 0x0;

        /// <summary>
        /// Liczba wejść z urządzenia
        /// </summary>
        public int NumberOfInputChannels => 4;

        /// <summary>
        /// Liczba progów na kanale wejściowym/wyjściowym
        /// </summary>
        public int NumberOfThresholdsPerChannel { get; } = 2;

        /// <summary>
        /// Liczba kalkulatorów
        /// </summary>
        public int NumberOfCalculationInstances => 4;

        /// <summary>
        /// Liczba bramek logicznych
        /// </summary>
        public int NumberOfLogicInstances => 4;

        /// <summary>
        /// Liczba rejestrowników
        /// </summary>
        public int NumberOfLoggerInstances { get; } = 0;

        /// <summary>
        /// Id głównego obiektu konfiguracyjnego
        /// </summary>
        public byte MainCommunicationObjectId => 0x05;

        /// <summary>
        ///Liczba bajtów odczytywanych niezbędna do odczytu wszystkich danych o wejściach
        /// </summary>
        public byte NumberOfBytesInReadChannelData => 0x09;

        /// <summary>
        /// Indeks obiektu konfiguracyjnego progów
        /// </summary>
        public byte ThresholdsConfigurationObjectIndex => 5;

        /// <summary>
        /// Indeks obiektu konfiguracyjnego wejść
        /// </summary>
        public byte AnalogInputsObjectIndex => 5;

        /// <summary>
        /// Indeks obiektu konfiguracyjnego wejść binarnego branie wyjątku
        /// </summary>
        public byte BinaryInputsObjectIndex => throw new NotSupportedException("Binary inputs are not supported by this device");

        /// <summary>
        /// Indeks obiektu kalkulatora
        /// </summary>
        public byte CalculatorsObjectsIndex => 5;

        /// <summary>
        /// Indeks obiektu bramek logicznych
        /// </summary>
        public byte LogicObjectsIndex => 5;

        /// <summary>
        /// Indeks obiektu informacji z progów
        /// </summary>
        public byte ThresholdsDataObjectIndex => 5;
    }
}
