/*
 * ControlFunction is the mode read for each output. TalmevioObjectForFunction gives the object
 * number addressed for each property, so several of its names share the values 6 and 9.
 */
namespace Extension.LightDevices.Model
{
	public enum ControlFunction
	{
		JustDimmer = 0,
		CntrlFunction = 1,
		SlaveFunction = 2,
		StairFunction = 3
	}

	public enum TalmevioObjectForFunction
	{
		CurrentFunction = 6,
		Brigntess = 6,
		OutputSwitch = 6,
		Sensor = 6,
		RelativeDimming = 6,
		StairControl = 7,
		SlaveControl = 8,
		LightControl = 9,
		LightCalibration = 9,
		DayLightCalibration = 9,
		ArtificialLightCalibration = 9,
		SetPoint = 9,
		CurrentCalculatedSetPoint = 9,
		CurrentSetPoint = 9,
		DayLightCompensationFactor = 9
	}
}
