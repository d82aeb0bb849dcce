/*
 * Fills a SimulatedDevice with fixed byte answers, each registered under a property name built by
 * a Command's CreatePropertyName. Most names are built from an output index, a second index and a
 * group-or-device form. Three device-wide answers come first. Then, for every output from 0 to
 * numberOfOutputs - 1, the outer loop registers that output's single answers, its answers for each
 * of 64 indexes and its answers for each of 16 indexes. The only values not fixed in the code are
 * the loop indexes copied into the answers and the mask chosen for each INSTANCE_INFO index.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;
using lanleLor.Base;

namespace Extension.DALI.Utils
{
    public static class SimulatedDeviceGenerator
    {
        /// <summary>
        /// numberOfOutputs is a byte, so at most 255 outputs are simulated; with 0, only the three
        /// device-wide answers are registered.
        /// </summary>
        public static void GenerateSimulatedProperties(byte numberOfOutputs, SimulatedDevice simulatedDevice)
        {
            // Registered once per device, not per output; the GROUP and APP_CONTROLLER answers
            // start as nine and four zero bytes.
            simulatedDevice.RegisterSimulatedProperty(Command.GROUP.CreatePropertyName(), new byte[9]);
            simulatedDevice.RegisterSimulatedProperty(Command.APP_CONTROLLER.CreatePropertyName(), new byte[4]);
            simulatedDevice.RegisterSimulatedProperty(Command.APP_CONTROLLER_INFO.CreatePropertyName(),
                                                      new byte[] { 0xF7, 0, 0, 3, 0, 16, 0, 1, 0, 0 });

            // In almost every per-output answer the second byte is the output index i, so one
            // output's answers differ from another's. The ENABLE_INSTANCE_TYPE answers and the
            // GROUP_0_OR_32 device answer at index 8 put other values in that byte.
            for (byte i = 0; i < numberOfOutputs; i++)
            {
                simulatedDevice.RegisterSimulatedProperty(Command.DALI_OUTPUT.CreatePropertyName(i),
                                                          new byte[] { 0x02, i, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x0F, 0xFF, 0xFF });

                // j * 7 gives the ten indexes 0, 7, 14 and so on up to 63, and the group and
                // device forms of each index get the same answer.
                for (int j = 0; j < 10; j++)
                {
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_0_OR_32.CreatePropertyName(i, (byte)(j * 7), GroupOrDevice.GROUP), new byte[10] { 0x8C, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_0_OR_32.CreatePropertyName(i, (byte)(j * 7), GroupOrDevice.DEVICE), new byte[10] { 0x8C, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                }

                simulatedDevice.RegisterSimulatedProperty(Command.GO_TO_SCENE.CreatePropertyName(i), new byte[10] { 0x89, i, 0, 0, 0xff, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.STANDBY.CreatePropertyName(i), new byte[10] { 5, i, 0x00, 0xF0, 0, 0, 0, 0, 0, 0 });
                simulatedDevice.RegisterSimulatedProperty(Command.SWITCH_ON_DELAY.CreatePropertyName(i), new byte[10] { 0x83, i, 0, 0, 0xF0, 0, 0, 0, 0, 0 });
                simulatedDevice.RegisterSimulatedProperty(Command.OFF.CreatePropertyName(i), new byte[10] { 3, i, 0, 0, 0xF0, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.MIN_FADE_SPEED.CreatePropertyName(i), new byte[10] { 0x84, i, 0, 0, 0x0F, 0, 0, 0, 0, 0 });
                simulatedDevice.RegisterSimulatedProperty(Command.MIN_FADE_TIME.CreatePropertyName(i), new byte[10] { 0x04, i, 0, 0, 0x0F, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.MFC.CreatePropertyName(i), new byte[10] { 0xF6, i, 0, 0xFF, 0, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.SETUP_EMERGENCY.CreatePropertyName(i), new byte[10] { 0xDC, i, 0, 0, 0, 0, 0, 0, 0, 0xFF });
                simulatedDevice.RegisterSimulatedProperty(Command.GET_SERIAL.CreatePropertyName(i), new byte[10] { 0xED, i, 0, 0, 0, 0, 0xFF, 0, 0, 0 });
                // GET_SERIAL is registered twice per output, in its plain form and in a group form
                // at index 0, with different payloads.
                simulatedDevice.RegisterSimulatedProperty(Command.GET_SERIAL.CreatePropertyName(i, 0, GroupOrDevice.GROUP), new byte[10] { 0xED, i, 0xFF, 0xFF, 0, 0, 0, 0, 0, 0 });
                simulatedDevice.RegisterSimulatedProperty(Command.StartNewAddressing.CreatePropertyName(i), new byte[10] { 0xF1, i, 0, 0, 0, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.POWER_CYCLES_INFO.CreatePropertyName(i),
                                                          new byte[10] { 0xE3, i, 0, 0, 0, 0, 0, 0, 15, 15 });

                simulatedDevice.RegisterSimulatedProperty(Command.LB.CreatePropertyName(i),
                                                          new byte[10] { 0x86, i, 0xF, 0, 0, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.GET_COLOR_TEMP.CreatePropertyName(i),
                                                          new byte[10] { 0x8A, i, 0x0, 0, 0, 0xFF, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.DTR2.CreatePropertyName(i),
                                                          new byte[10] { 0xE4, i, 0xF0, 0, 0, 0, 0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.DTR1.CreatePropertyName(i),
                                                          new byte[10] { 0xE5, i, 0xF0, 0, 0, 0, 0, 0, 0, 0 });

                // PROFILE_CONTENT is answered only at indexes 56 and 60, and each answer repeats
                // its index in the third byte. The two answers differ only in the byte at position
                // 6.
                simulatedDevice.RegisterSimulatedProperty(Command.PROFILE_CONTENT.CreatePropertyName(i, 56, GroupOrDevice.DEVICE),
                        new byte[10] { 0xDE, i, 56, 0b1100_0001, 0b1101_0011, 0b1101_0101, 0b1101_0011, 0b1111_1110, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.PROFILE_CONTENT.CreatePropertyName(i, 60, GroupOrDevice.DEVICE),
                        new byte[10] { 0xDE, i, 60, 0b1100_0001, 0b1101_0011, 0b1101_0101, 0b1101_0101, 0b1111_1110, 0, 0 });

                // Covers indexes 0 to 63. Several of these answers repeat j in the third byte,
                // while QUERY_RESOLUTION carries it in the fourth.
                for (byte j = 0; j < 64; j++)
                {
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_0_TO_15.CreatePropertyName(i, j, GroupOrDevice.GROUP), new byte[10] { 0x8D, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_16_TO_31.CreatePropertyName(i, j, GroupOrDevice.GROUP), new byte[10] { 0x8B, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.RANDOM_ADDRESS_H_M.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                        new byte[10] { 0xF5, i, j, 6, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.RANDOM_ADDRESS_H_M.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xF5, i, j, 6, 0, 0, 0, 0, 0, 0 });
                    // A converter's emergency level and test status (each answer holds four from its offset) and its test result.
                    simulatedDevice.RegisterSimulatedProperty(Command.DTR.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xDD, i, j, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.QUERY_INSTANCE_TYPE.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xDF, i, j, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.QUERY_RESOLUTION.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xE0, i, 0, j, 0, 0, 0, 0, 0, 0 });

                    // The colour configuration and status answers name their item as it is asked for: a group with bit 7 set.
                    if (j == 0)
                    {
                        // Only indexes 0 and 1 get a READ_INSTANCE_FIELD group answer. Their
                        // WRITE_INSTANCE group answers also differ from the rest in the fourth
                        // byte: 0x05 for index 0, 0x01 for index 1 and 0x00 from index 2 on.
                        simulatedDevice.RegisterSimulatedProperty(Command.WRITE_INSTANCE.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE6, i, (byte)(0x80 | j), 0x05, 0x58, 0x1B, 0x8C, 0x0A, 0x02, 0x03 });
                        simulatedDevice.RegisterSimulatedProperty(Command.READ_INSTANCE_FIELD.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE7, i, (byte)(0x80 | j), 0x05, 0xA0, 0x0F, 0x00, 0x00, 0x01, 0x00 });
                    }
                    else if (j == 1)
                    {
                        simulatedDevice.RegisterSimulatedProperty(Command.WRITE_INSTANCE.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE6, i, (byte)(0x80 | j), 0x01, 0x58, 0x1B, 0x8C, 0x0A, 0x02, 0x03 });
                        simulatedDevice.RegisterSimulatedProperty(Command.READ_INSTANCE_FIELD.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE7, i, (byte)(0x80 | j), 0x01, 0xA0, 0x0F, 0x00, 0x00, 0x01, 0x00 });
                    }
                    else if (j == 2)
                    {
                        simulatedDevice.RegisterSimulatedProperty(Command.WRITE_INSTANCE.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE6, i, (byte)(0x80 | j), 0x00, 0x58, 0x1B, 0x8C, 0x0A, 0x02, 0x03 });
                    }
                    else
                    {
                        simulatedDevice.RegisterSimulatedProperty(Command.WRITE_INSTANCE.CreatePropertyName(i, j, GroupOrDevice.GROUP),
                            new byte[10] { 0xE6, i, (byte)(0x80 | j), 0x00, 0x58, 0x1B, 0x8C, 0x0A, 0x02, 0x03 });
                    }

                    // Nonzero multiples of 7 get 0b0000_0010, other even indexes 0b0100_0000, and
                    // other odd indexes 0b0100_0010. The multiple-of-7 test runs first, so 14 gets
                    // 0b0000_0010 although it is even. Index 0 is excluded from that test and gets
                    // 0b0100_0000, and 9 gets 0b0100_0010.
                    byte instanceNumberMask;
                    if ((j % 7 == 0) && j != 0)
                        instanceNumberMask = 0b0000_0010;
                    else if (j % 2 == 0)
                        instanceNumberMask = 0b0100_0000;
                    else
                        instanceNumberMask = 0b0100_0010;

                    // The mask goes into the fifth byte; this name is built without a
                    // group-or-device argument.
                    simulatedDevice.RegisterSimulatedProperty(Command.INSTANCE_INFO.CreatePropertyName(i, j),
                        new byte[10] { 0xEC, i, j, 0, instanceNumberMask, 0, 0b0000_0010, 0, 0, 0 });
                }

                // Indexes 0 and 1 have their own payloads. Their second bytes, 0 and 0b0001_0000,
                // still follow the index-shifted-left-by-4 pattern of the loop below.
                simulatedDevice.RegisterSimulatedProperty(Command.ENABLE_INSTANCE_TYPE.CreatePropertyName(i, 0),
                                                          new byte[10] { 0x87, 0, 0b0000_1111, 0, 0, 0, 0xF0, 0, 0, 0 });

                simulatedDevice.RegisterSimulatedProperty(Command.ENABLE_INSTANCE_TYPE.CreatePropertyName(i, 1),
                                                          new byte[10] { 0x87, 0b0001_0000, 0, 0xFF, 0, 0, 0, 0xFF, 0xFF, 0xFF });

                // For 2 to 15 the second byte is j shifted left by 4, so 2 gives 0x20 and 15 gives
                // 0xF0, which still fits in a byte.
                for (byte j = 2; j < 16; j++)
                {
                    simulatedDevice.RegisterSimulatedProperty(Command.ENABLE_INSTANCE_TYPE.CreatePropertyName(i, j),
                                                              new byte[10] { 0x87, (byte)(j << 4), 0, 0, 0, 0, 0, 0, 0, 0 });
                }

                for (byte j = 0; j < 16; j++)
                {
                    // The device forms for indexes 0 to 15 carry j in the third byte without the
                    // bit 7 that the group forms add.
                    simulatedDevice.RegisterSimulatedProperty(Command.WRITE_INSTANCE.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xE6, i, j, 0x01, 0x00, 0x00, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.READ_INSTANCE_FIELD.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0xE7, i, j, 0x01, 0xA0, 0x0F, 0x00, 0x00, 0x01, 0x00 });
                }

                for (byte j = 0; j < 16; j++)
                {
                    // The device-form ENABLE_INSTANCE_TYPE answers are nine bytes long, not ten,
                    // and every byte after the first is zero.
                    simulatedDevice.RegisterSimulatedProperty(Command.ENABLE_INSTANCE_TYPE.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[9] { 0x87, 0x00, 0, 0, 0, 0, 0, 0, 0 });
                }

                // Index 8 is not one of the multiples of 7 registered earlier, so this is a
                // separate GROUP_0_OR_32 device answer. It too is nine bytes long, with zero where
                // other answers hold the output index.
                simulatedDevice.RegisterSimulatedProperty(Command.GROUP_0_OR_32.CreatePropertyName(i, 8, GroupOrDevice.DEVICE),
                                                          new byte[9] { 0x8C, 0x00, 0, 0, 0, 0, 0, 0, 0 });


                // Device forms for indexes 0 to 15 of the two group-range answers, alongside the
                // group forms registered for indexes 0 to 63 above.
                for (byte j = 0; j < 16; j++)
                {
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_16_TO_31.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0x8B, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                    simulatedDevice.RegisterSimulatedProperty(Command.GROUP_0_TO_15.CreatePropertyName(i, j, GroupOrDevice.DEVICE),
                        new byte[10] { 0x8D, i, 0, 0, 0, 0, 0, 0, 0, 0 });
                }
            }
        }
    }
}
