/*
 * Base for a channel's complete configuration, built from part types chosen through the generic
 * parameters. The constructor creates every part, sizes the valve part from the valve counts and
 * adds all the part sizes into Size. Initialize then parses one contiguous region of rawData in a
 * fixed order: application, device, fan, valves, relays, inputs, controller parameters and
 * setpoint parameters. Offset is passed by reference, so each part begins where the previous one
 * ended. Size covers the same parts that Initialize reads.
 */
namespace Extension.Hvac.Model.Configuration
{
	using System.Collections.Generic;
	using System.Linq;
	using Interfaces;
	using Outputs;
	using Inputs;

	public abstract class HvacChannelConfiguration<TAc, TDc, TFc, TVc, TRc> : IHvacChannelConfiguration where TAc : IHvacChannelApplicationConfiguration, new()
																										where TDc : IHvacChannelDeviceConfiguration, new()
																										where TFc : IFanConfiguration, new()
																										where TVc : IHvacChannelValvesConfigurations, new()
																										where TRc : RelayOutputConfiguration, new()

	{
		public IHvacChannelApplicationConfiguration Application { get; }

		public IHvacChannelDeviceConfiguration Device { get; }

		public IFanConfiguration FanConfiguration { get; }

		public IHvacChannelValvesConfigurations ValvesConfigurations { get; }

		public IEnumerable<RelayOutputConfiguration> RelaysConfigurations { get; }

		public IEnumerable<InputConfiguration> InputConfigurations { get; }

        /// <summary>
        /// These property initializers run before the constructor body, so their sizes are included
        /// in Size. A subclass that assigns different instances later does not change Size unless
        /// it also sets Size.
        /// </summary>
        public virtual IHvacConfigurationPart ParaControllerConfiguration { get; protected set; } = new GenericParaControllerConfiguration();

        public virtual ParaSetpointConfiguration ParaSetPointConfiguration { get; protected set; } = new NoParaSetPointConfiguration();

        public TVc ChannelValvesConfigurationsImpl { get; }

		public TFc FanConfigurationImpl { get; }

		public byte NumberOfOutputRelays { get; }
		public byte NumberOfAnalogInputs { get; }
		public byte NumberOfBinaryInputs { get; }
		public byte NumberOfControllers { get; }

		#region Device Parameters

		public int Size { get; protected set; }

		public byte Channel { get; protected set; }

		#endregion

		protected HvacChannelConfiguration(byte numberOfOutputRelays, byte numberOfAnalogInputs, byte numberOfBinaryInputs, byte numberOfControllers, byte numberOfPwmValves, byte numberOf010Valves)
		{
			this.NumberOfOutputRelays = numberOfOutputRelays;
			this.NumberOfAnalogInputs = numberOfAnalogInputs;
			this.NumberOfBinaryInputs = numberOfBinaryInputs;
			this.NumberOfControllers = numberOfControllers;

			this.Application = new TAc();
			this.Device = new TDc();
			this.FanConfigurationImpl = new TFc();
			this.FanConfiguration = this.FanConfigurationImpl;

			this.ChannelValvesConfigurationsImpl = new TVc();
			this.ValvesConfigurations = this.ChannelValvesConfigurationsImpl;
			// The valve part must be sized here, before Size is summed below, because only this
			// count overload sets its Size.
			this.ValvesConfigurations.Initialize(numberOfPwmValves, numberOf010Valves);

			// Each relay gets its own TRc instance; with NoRelaysConfiguration every relay adds 0
			// bytes.
			this.RelaysConfigurations = Enumerable.Range(0, numberOfOutputRelays).Select(i => new TRc()).ToArray();

			// Analog and binary inputs share one list indexed from 0. For example, 2 analog and 3
			// binary inputs give five entries with indexes 0 to 4.
			this.InputConfigurations = Enumerable.Range(0, numberOfAnalogInputs + numberOfBinaryInputs).Select(i => new InputConfiguration((byte)i)).ToArray();

			this.Size = this.Application.Size +
						this.Device.Size +
						this.FanConfiguration.Size +
						this.ValvesConfigurations.Size +
						this.RelaysConfigurations.Sum(rc => rc.Size) +
						this.InputConfigurations.Sum(aic => aic.Size) +
						this.ParaControllerConfiguration.Size +
						this.ParaSetPointConfiguration.Size;
		}


		/// <summary>
		/// Logs the whole block starting at the incoming offset, then lets each part advance offset
		/// in turn. On return, offset sits just past this channel's bytes when each part consumes
		/// exactly its Size.
		/// </summary>
		public virtual void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
		{
			HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);

			this.Application.Initialize(device, rawData, ref offset);
			this.Device.Initialize(device, rawData, ref offset);
			this.FanConfiguration.Initialize(device, rawData, ref offset);
			this.ValvesConfigurations.Initialize(device, rawData, ref offset);

			foreach (var relaysConfiguration in this.RelaysConfigurations)
			{
				relaysConfiguration.Initialize(device, rawData, ref offset);
			}

			foreach (var analogInputConfiguration in this.InputConfigurations)
			{
				analogInputConfiguration.Initialize(device, rawData, ref offset);
			}

			this.ParaControllerConfiguration.Initialize(device, rawData, ref offset);
			this.ParaSetPointConfiguration.Initialize(device, rawData, ref offset);
		}
	}
}
