/*
 * Runs an energy metering device through a communication controller. It turns fixed object-index
 * and offset tables into property read and write operations, built with the injected builder. A
 * one-time configuration read fills MeterConfigurations, which StartMeter, StopMeter and the
 * start/stop parameter callbacks read later, so that read has to finish first. Three refresh
 * methods each clear the controller and then schedule their own set of OnceInPeriod reads, whose
 * callbacks raise the public events with decoded values or raw bytes. Writes such as switching,
 * reset, meter start/stop, times, durations and limits are scheduled for immediate execution
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Knx.Bus.Common;
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.Utils;
using lanleLor.Utils;
using Operation = lanleLor.Quasator.Model.Operation;
using ValueType = lanleLor.Quasator.Model.ValueType;

namespace lanleLor.Quasator.Devices
{
    /// <summary>
    /// Base for metering devices whose meter objects share one layout: object 7, 8 and 9 for meters
    /// A, B and C and for switches or sub meters 0 to 2, and object 5 for the totals. Derived
    /// classes only decide HasSwitches.
    /// </summary>
    public abstract class EnergyDeviceBase : IEnergyDevice
    {
        /// <summary>
        /// Object and property used only by the initial configuration read.
        /// </summary>
        private const byte CommObj = 0x05;
        private const byte CommProp = 0xDC;

        private readonly ICommunicationController _communicationController;
        private readonly Communication.PropertiesGenerator.IBuilder _builder;

        #region Read Operations Offsets
        /// <summary>
        /// Meter reads and writes and switch reads and writes use the same property id 0xCE, under
        /// two names.
        /// </summary>
        private const byte MetersOperationsPropId = 0xCE;
        /// <summary>
        /// Offsets of the six detailed values read for every sub meter in
        /// CreateSubMetersOperations.
        /// </summary>
        private static readonly IDictionary<ValueType, byte> ValueToOffsetMapping =
            new Dictionary<ValueType, byte>
            {
                {ValueType.ActivePower, 0x17},
                {ValueType.ApparentPower, 0x2C},
                {ValueType.Current, 0x1E},
                {ValueType.Voltage, 0x25},
                {ValueType.CrestFactor, 0x2f},
                {ValueType.PowerFactor, 0x2E}
            };

        /// <summary>
        /// The tables below give, for each meter, its object index and offset. A, B and C share
        /// offsets within a table and differ only by object, while Total uses object 5 with its own
        /// offsets.
        /// </summary>
        private static readonly IDictionary<Meter, MeterValueLocation> MeterTotalValueLocations =
            new Dictionary<Meter, MeterValueLocation>
            {
                { Meter.A, new MeterValueLocation(0x07, 0x0F) },
                { Meter.B, new MeterValueLocation(0x08, 0x0F) },
                { Meter.C, new MeterValueLocation(0x09, 0x0F) },
                { Meter.Total, new MeterValueLocation(0x05, 0x20) }
            };

        /// <summary>
        /// Start and stop parameter offsets here match the ones GetStartIndexForMeterStart computes
        /// for writes, so reads and writes target the same slots.
        /// </summary>
        private static readonly IDictionary<Meter, MeterValueLocation> MetersStartParametersLocations =
            new Dictionary<Meter, MeterValueLocation>
            {
                { Meter.A, new MeterValueLocation(0x07, 0x12) },
                { Meter.B, new MeterValueLocation(0x08, 0x12) },
                { Meter.C, new MeterValueLocation(0x09, 0x12) },
                { Meter.Total, new MeterValueLocation(0x05, 0x23) }
            };

        private static readonly IDictionary<Meter, MeterValueLocation> MeterStopParameterLocations =
            new Dictionary<Meter, MeterValueLocation>
            {
                { Meter.A, new MeterValueLocation(0x07, 0x13) },
                { Meter.B, new MeterValueLocation(0x08, 0x13) },
                { Meter.C, new MeterValueLocation(0x09, 0x13) },
                { Meter.Total, new MeterValueLocation(0x05, 0x24) }
            };

        /// <summary>
        /// Each entry holds two offsets, value and status, which are read together in one
        /// operation.
        /// </summary>
        private static readonly IDictionary<Meter, MeterIntermediateValueAndStatusLocations> MetersIntermediateValueAndStatusLocations =
            new Dictionary<Meter, MeterIntermediateValueAndStatusLocations>
            {
                { Meter.A, new MeterIntermediateValueAndStatusLocations(0x07, 0x10, 0x11) },
                { Meter.B, new MeterIntermediateValueAndStatusLocations(0x08, 0x10, 0x11) },
                { Meter.C, new MeterIntermediateValueAndStatusLocations(0x09, 0x10, 0x11) },
                { Meter.Total, new MeterIntermediateValueAndStatusLocations(0x05, 0x21, 0x22) }
            };
        #endregion

        #region Write Operations Offsets
        private const byte NumberOfSwitches = 3;
        private const byte NumberOfOutputs = 3;
        private const byte SwitchesOperationsPropId = 0xCE;
        #endregion

        /// <summary>
        /// Four slots filled from the 40-byte configuration. Slot 0 belongs to Total and the others
        /// are chosen by GetOutputConfiguration. Every slot is null until the configuration
        /// arrives.
        /// </summary>
        public MeterConfiguration[] MeterConfigurations { get; }
            = new MeterConfiguration[4];

        protected EnergyDeviceBase(ICommunicationController communicationController, Communication.PropertiesGenerator.IBuilder builder)
        {
            _communicationController = communicationController;
            _builder = builder;
        }

        public bool HasSwitches { get; protected set; }

        /// <summary>
        /// Yields a single operation. Its callback passes the received bytes, or null, to
        /// OnStateConfigurationReceived.
        /// </summary>
        public IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            yield return _builder
                .ReadProperty(CommProp, CommObj, 4, PropertyDataType.String, data => OnStateConfigurationReceived(data?.ToArray()), 1)
                .BuildOperation(Operation.ReadConfiguraiton.Render());
        }

        private void OnStateConfigurationReceived(byte[] data)
        {
            // Any length other than 40 is ignored and keeps the earlier configurations, which may
            // still be null.
            if (data == null || data.Length != 40)
            {
                return;
            }

            for (var i = 0; i < MeterConfigurations.Length; i++)
            {
                // Cuts the payload into 10-byte blocks. For example, i = 2 takes bytes 20 to 29.
                MeterConfigurations[i] = new MeterConfiguration(data.Skip(i * 10).Take(10).ToArray());
            }
        }

        private void ScheduleSubMeterStatusAndValuesReading()
        {
            // Select is lazy, so the builder chains run when the controller enumerates the
            // sequence, not here. Each meter gets one operation that reads both its value and its
            // status offsets.
            var operations = MetersIntermediateValueAndStatusLocations.Select(kvp => 
                _builder
                .ReadProperty(MetersOperationsPropId, kvp.Value.ObjectIdx, 0x01, PropertyDataType.NE_FL, kvp.Value.OffsetForIntermediateValue)
                .ReadProperty(MetersOperationsPropId, kvp.Value.ObjectIdx, 0x01, PropertyDataType.NE_FL, kvp.Value.OffsetForIntermediateStatus)
                .BuildOperation(Operation.ReadSubMeterValueAndStatus.Render(kvp.Key),
                    null, data =>
                    {
                        // The combined reply of both reads goes into one event argument together
                        // with the meter key.
                        if (data != null)
                        {
                            MeterStatusRecevied?.Invoke(this, new MeterStatusAndIntermediateValue(kvp.Key, data.ToArray()));
                        }
                    }));

            _communicationController.Schedule(operations, Priority.Normal, ExecutionMode.OnceInPeriod);
        }


        public void EnableReset(bool enable)
        {
            // Written at offset 12 of the totals object, 5. ResetMeters uses offset 13 of the same
            // object.
            var value = enable ? QuasatorProperties.On : QuasatorProperties.Off;

            var operation = _builder
                .WriteProperty(MetersOperationsPropId, 0x05, value, PropertyDataType.NE_FL, 12)
                .BuildOperation(enable ? "EnableReset" : "DisableReset");
            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void ResetMeters()
        {
            var operation = _builder
                .WriteProperty(MetersOperationsPropId, 0x05, QuasatorProperties.On, PropertyDataType.NE_FL, 13)
                .BuildOperation("ResetMeters");
            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void StartMeter(Meter meter)
        {
            StartOrStopMeter(meter, true);
        }

        public void StopMeter(Meter meter)
        {
            StartOrStopMeter(meter, false);
        }

        private void StartOrStopMeter(Meter meter, bool startOrStop)
        {
            // Stays null when the configured start or stop type is not OneBit, and then nothing is
            // scheduled.
            IOperation operation = null;

            // Needs the configuration to have been received first, because the start and stop
            // types come from that meter's slot.
            var outputConfiguration = GetOutputConfiguration(meter);
            var desiredState = startOrStop ? StartOrStop.Start : StartOrStop.Stop;
            if (startOrStop ? outputConfiguration.StartType == StartType.OneBit : outputConfiguration.StopType == StopType.OneBit)
            {
                // Writes On to the start offset (0x12, or 0x23 for Total) or the stop offset
                // (0x13, or 0x24 for Total) of the meter's object.
                operation = _builder
                    .WriteProperty(MetersOperationsPropId, GetObjectNumberForMeterStartOrStop(meter), QuasatorProperties.On, PropertyDataType.NE_FL, GetStartIndexForMeterStart(meter, desiredState))
                    .BuildOperation(Operation.StartIntermediateMeter.Render(meter));
            }
            if (operation != null)
            {
                _communicationController.ScheduleOperationForImmediateExecution(operation);
            }
        }

        #region Read

        private MeterConfiguration GetOutputConfiguration(Meter meter)
        {
            // Total reads slot 0. Every other meter reads the slot at its enum value plus one.
            if (meter == Meter.Total)
            {
                return MeterConfigurations[0];
            }

            return MeterConfigurations[(byte)meter + 1];
        }

        private void ScheduleOutputsMonitoring()
        {
            // Returns at once for devices without switches. The callers check HasSwitches as well.
            if (!HasSwitches)
            {
                return;
            }

            CollectionUtils.ForEach(Enumerable.Range(0, NumberOfSwitches), (switchIndex) =>
            {
                // Switch 0 maps to object 7 and switch 2 to object 9. Each one reads offset 2 and
                // is scheduled separately.
                var objectIdx = (byte)(7 + switchIndex);
                var operation = _builder
                    .ReadProperty(SwitchesOperationsPropId, objectIdx, 0x01, PropertyDataType.NE_FL, 2)
                    .BuildOperation(Operation.ReadSwitchStatus.Render(switchIndex),
                        null, data => SwitchStatusReceived?.Invoke(this, new SwitchStatus((byte)switchIndex, data.ToArray())));
                _communicationController.Schedule(operation, Priority.Normal, ExecutionMode.OnceInPeriod);
            });
        }

        private void ScheduleMetersValuesReading()
        {
            // Three groups, one per table, each with one read for each of the four meters. Every
            // callback accepts only 4-byte replies.
            var operationsMTV = MeterTotalValueLocations.Select(kvp =>
            _builder
                .ReadProperty(MetersOperationsPropId, kvp.Value.ObjectIdx, 0x01, PropertyDataType.NE_FL, kvp.Value.Offset)
                .BuildOperation(Operation.ReadMeterTotalValue.Render(kvp.Key),
                    null, data =>
                    {
                        if (data != null && data.Length == 4)
                        {
                            MeterValueReceived?.Invoke(this, new MeterValue((byte)kvp.Key, data.ToArray()));
                        }
                    }));

            var operationsSMP = MetersStartParametersLocations.Select(kvp =>
                _builder
                .ReadProperty(MetersOperationsPropId, kvp.Value.ObjectIdx, 0x01, PropertyDataType.NE_FL, kvp.Value.Offset)
                .BuildOperation(Operation.ReadStartMeterParameters.Render(kvp.Key),
                    null, data =>
                    {
                        if (data != null && data.Length == 4)
                        {
                            // Start and stop results share one event and differ only by the
                            // StartOrStop flag. GetOutputConfiguration runs inside the callback,
                            // so it sees the configuration as it is when the reply arrives.
                            StartOrStopParametersReceived?.Invoke(this,
                                new StartOrStopParameters(StartOrStop.Start, kvp.Key, GetOutputConfiguration(kvp.Key), data.ToArray()));
                        }

                    }));

            var operationsSTP = MeterStopParameterLocations.Select(kvp =>
                _builder
                    .ReadProperty(MetersOperationsPropId, kvp.Value.ObjectIdx, 0x01, PropertyDataType.NE_FL, kvp.Value.Offset)
                    .BuildOperation(Operation.ReadStopMeterParameters.Render(kvp.Key),
                        null, data =>
                        {
                            if (data != null && data.Length == 4)
                            {
                                StartOrStopParametersReceived?.Invoke(this,
                                    new StartOrStopParameters(StartOrStop.Stop, kvp.Key, GetOutputConfiguration(kvp.Key), data.ToArray()));
                            }
                        }));

            // The three groups are scheduled one after another at the same priority and mode.
            _communicationController.Schedule(operationsMTV, Priority.Normal, ExecutionMode.OnceInPeriod);
            _communicationController.Schedule(operationsSMP, Priority.Normal, ExecutionMode.OnceInPeriod);
            _communicationController.Schedule(operationsSTP, Priority.Normal, ExecutionMode.OnceInPeriod);
        }

        public event EventHandler<MeterValue> MeterValueReceived;
        public event EventHandler<MeterStatusAndIntermediateValue> MeterStatusRecevied;

        /// <summary>
        /// Builds six reads for sub meter meterIndex, one per ValueToOffsetMapping entry. For
        /// example, meterIndex 1 reads object 8 at offsets 0x17, 0x2C and so on. Here the callback
        /// goes to ReadProperty instead of BuildOperation.
        /// </summary>
        private IEnumerable<IOperation> CreateSubMetersOperations(byte meterIndex)
        {
            var objectIdx = (byte)(7 + meterIndex);
            var operations = ValueToOffsetMapping.Select(kvp =>
                _builder
                        .ReadProperty(MetersOperationsPropId, objectIdx, 0x01, PropertyDataType.NE_FL, data =>
                            {
                                // Replies other than 4 bytes are dropped. Valid ones are passed on
                                // raw, tagged with the meter index and the value type.
                                if (data != null && data.Count() == 4)
                                {
                                    ValueRecevied?.Invoke(this, new ValueReadEventArgs(meterIndex, data, kvp.Key));
                                }
                            },kvp.Value)
                            .BuildOperation(Operation.ReadSubMeterDetailedData.Render((int) meterIndex, kvp.Key)));

            return operations;
        }

        public event EventHandler<ValueReadEventArgs> ValueRecevied;
        public event EventHandler<SwitchStatus> SwitchStatusReceived;
        public event EventHandler<double> ActivePowerTotalRead;
        public event EventHandler<StartOrStopParameters> StartOrStopParametersReceived;
        public event EventHandler<OutputStatus> OutputStatusRecevied;
        public event EventHandler<byte[]> FrequencyErrorStatuReceived;
        public event EventHandler<byte[]> MicrocontrollerStatusRecevied;


        #endregion

        #region Write

        /// <summary>
        /// Object 0x07 plus switchIndex, so index 2 writes object 9. On or Off goes to offset 0x01,
        /// and the operation is sent for immediate execution.
        /// </summary>
        public void SwitchOutput(byte switchIndex, bool desiredState, Action<IEnumerable<byte>> actionCallbackOnSwitchState)
        {
            var val = desiredState ? QuasatorProperties.On : QuasatorProperties.Off;
            var objectIdx = (byte)(0x07 + switchIndex);

            _communicationController.ScheduleOperationForImmediateExecution(
                _builder.WriteProperty(SwitchesOperationsPropId, objectIdx, val, PropertyDataType.NE_FL, 0x01).BuildOperation(Operation.SwitchOutput.Render(switchIndex, desiredState)));
        }
        #endregion

        #region Helpers



        /// <summary>
        /// Gives the same object numbers as the location tables. Any other value, for example an
        /// integer cast to Meter, throws ArgumentException.
        /// </summary>
        private byte GetObjectNumberForMeterStartOrStop(Meter meter)
        {
            switch (meter)
        {
            case Meter.A:
                return 7;
            case Meter.B:
                return 8;
            case Meter.C:
                return 9;
            case Meter.Total:
                return 5;
        }
            throw new ArgumentException(string.Format("Unknown meter: {0}", meter));
    
}

        /// <summary>
        /// Chooses the start or stop offset. Total uses 0x23 and 0x24, the other meters 0x12 and
        /// 0x13.
        /// </summary>
        byte GetStartIndexForMeterStart(Meter meter, StartOrStop startStopMode)
        {
            if (meter == Meter.Total)
            {
                return startStopMode == StartOrStop.Start ? (byte) 0x23 : (byte) 0x24;
            }

            return startStopMode == StartOrStop.Start ? (byte) 0x12 : (byte) 0x13;
        }

        #endregion

        public void WriteTime(Meter meter, DateTime time, byte selectedDay, StartOrStop startOrStop)
        {
            // The time and the selected day are converted to bytes by QuasatorUtils and written to
            // the meter's start or stop offset.
            var newDate = QuasatorUtils.Time2BytesConverter(time, selectedDay);
            var objectIdx = GetObjectNumberForMeterStartOrStop(meter);
            var operation = _builder
                    .WriteProperty(MetersOperationsPropId, objectIdx, newDate, PropertyDataType.NE_FL, GetStartIndexForMeterStart(meter, startOrStop))
                    .BuildOperation(Operation.SetTime.Render(meter));

            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void WriteDuration(Meter meter, TimeSpan duration)
        {
            // The minutes are cut to whole numbers before conversion. For example, 90.5 minutes is
            // written as 90.
            var durationInMinutes = QuasatorUtils.Duration2BytesConverter((int)duration.TotalMinutes);
            var objectIdx = GetObjectNumberForMeterStartOrStop(meter);
            var operation = _builder
                    .WriteProperty(MetersOperationsPropId, objectIdx, durationInMinutes, PropertyDataType.NE_FL, GetStartIndexForMeterStart(meter, StartOrStop.Stop))
                    .BuildOperation($"SetDuration.{meter}.To{duration.TotalMinutes}minutes");

            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void WriteLimit(Meter meter, double limit)
        {
            const int scaling = 1000;
            // Scales to thousandths and truncates. For example, 1.5 becomes 1500, and on a
            // little-endian host the reversed bytes are 00 00 05 DC, most significant byte first.
            var limitBytes = BitConverter.GetBytes((int)(limit * scaling)).Reverse().ToArray();
            var objectIdx = GetObjectNumberForMeterStartOrStop(meter);
            var operation = _builder
                    .WriteProperty(MetersOperationsPropId, objectIdx, limitBytes, PropertyDataType.NE_FL, GetStartIndexForMeterStart(meter, StartOrStop.Stop))
                    .BuildOperation($"SetStopLimit{meter}To{limit}kWh");

            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void ScheduleOverviewDataRefresh()
        {
            // Each refresh method first calls Clear(false) on the controller and then schedules
            // its own OnceInPeriod reads.
            _communicationController.Clear(false);

            // Sub meters status and intermediate values
            ScheduleSubMeterStatusAndValuesReading();
            ScheduleMetersValuesReading();

            if (HasSwitches)
            {
                ScheduleOutputsMonitoring();
            }
        }

        public void ScheduleValuesDataRefresh()
        {
            _communicationController.Clear(false);

            if (HasSwitches)
            {
                ScheduleOutputsMonitoring();
            }

            // Sub meters 0 to 2, six reads each, scheduled one batch per sub meter.
            CollectionUtils.ForEach(Enumerable.Range(0, NumberOfOutputs), (mi) =>
            {
                _communicationController.Schedule(CreateSubMetersOperations((byte)mi),
                    Priority.Normal, ExecutionMode.OnceInPeriod);
            });

            var operationActivePowerTotal = _builder
                .ReadProperty(MetersOperationsPropId, 0x05, 0x01, PropertyDataType.NE_FL, 0x26)
                .BuildOperation("Read.ActivePowerTotal", null, data =>
                    {
                        if (data == null || data.Length != 4)
                        {
                            return;
                        }
                        // The 4 bytes at offset 0x26 of object 5 are decoded as a 32-bit float and
                        // raised as a double.
                        var activePowerTotal = DataPointTypesConverter.DecodeF32(data.ToArray(), true);
                        ActivePowerTotalRead?.Invoke(this, activePowerTotal);
                    });

            _communicationController.Schedule(operationActivePowerTotal, Priority.Normal, ExecutionMode.OnceInPeriod);

            var operationFrequency = _builder
                .ReadProperty(MetersOperationsPropId, 0x05, 0x01, PropertyDataType.NE_FL, 0x2D)
                .BuildOperation("Read.Frequency", null, data =>
                {
                    if (data == null || data.Length != 4)
                    {
                        return;
                    }

                    // Frequency is raised with meter index 0xFF, which lies outside the 0 to 2
                    // used for sub meters.
                    ValueRecevied?.Invoke(this, new ValueReadEventArgs(0xFF, data, ValueType.Frequency));
                });

            _communicationController.Schedule(operationFrequency, Priority.Normal, ExecutionMode.OnceInPeriod);
        }

        public void ScheduleStatusRefresh()
        {
            _communicationController.Clear(false);

            if (HasSwitches)
            {
                ScheduleOutputsMonitoring();
            }

            //Switch-Output state
            CollectionUtils.ForEach(Enumerable.Range(0, NumberOfSwitches), (output) =>
            {
                // Reads offset 3 of switch objects 7 to 9. Only the first byte of a non-empty
                // reply becomes the output status.
                var objectIdx = (byte)(0x07 + output);
                var operation = _builder.ReadProperty(SwitchesOperationsPropId, objectIdx, 0x01, PropertyDataType.NE_FL, 3)
                    .BuildOperation(Operation.ReadOutputStatus.Render(output),
                        null, data =>
                        {
                            if (data == null)
                            {
                                return;
                            }
                            var val = data.ToArray();
                            if (!val.Any())
                            {
                                return;
                            }
                            OutputStatusRecevied?.Invoke(this, new OutputStatus((byte)output, val[0]));
                        });

                _communicationController.Schedule(operation, Priority.Normal, ExecutionMode.OnceInPeriod);
            });

            // The microcontroller state at offset 0x0A and the frequency error at 0x34 of object 5
            // are passed on as raw bytes. Only null replies are filtered out.
            var operationMicroControllerActive = _builder.ReadProperty(MetersOperationsPropId, 0x05, 0x01, PropertyDataType.NE_FL, 0x0A)
                .BuildOperation(Operation.ReadMicroControllerActive.Render(), null, data =>
                {
                    if (data == null)
                    {
                        return;
                    }

                    MicrocontrollerStatusRecevied?.Invoke(this, data.ToArray());
                });

            var operationFrequency = _builder.ReadProperty(MetersOperationsPropId, 0x05, 0x01, PropertyDataType.NE_FL, 0x034)
                .BuildOperation(Operation.ReadFrequencyError.Render(), null, data =>
                {
                    if (data == null)
                    {
                        return;
                    }

                    FrequencyErrorStatuReceived?.Invoke(this, data.ToArray());
                });

            _communicationController.Schedule(operationMicroControllerActive, Priority.Normal, ExecutionMode.OnceInPeriod);
            _communicationController.Schedule(operationFrequency, Priority.Normal, ExecutionMode.OnceInPeriod);
        }
    }
}
