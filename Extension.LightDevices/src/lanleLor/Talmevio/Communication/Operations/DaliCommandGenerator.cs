/*
 * Turns comma-separated pattern strings into command bytes and checks replies against them. Each
 * token is a hexadecimal byte behind a two-character prefix, or one of the placeholders ch and
 * dev, which stand for the current channel and device. GetCommand fills in the placeholders and
 * pads the command to ten bytes, while Validate and IsFirstToken parse a Response pattern the same
 * way and compare it with received bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lanleLor.Talmevio.Communication.Operations
{
    internal static class DaliCommandGenerator
    {
        internal enum TokenType
        {
            Byte,
            Ch,
            Dev
        }

        internal class Token
        {
            public TokenType TokenType { get; private set; }
            public byte ByteValue { get; private set; }

            internal Token(TokenType tokenType, byte value = 0)
            {
                TokenType = tokenType;
                ByteValue = value;
            }
        }

        /// <summary>
        /// Thrown for any token that is neither hex nor a placeholder.
        /// </summary>
        private const string ArgumentException = "Unexpected tokens in Data.";

        /// <summary>
        /// Example: '0x10, ch, dev' with channel 2 and device 5 gives 16, 2, 5 and then seven
        /// zeros. The description's Device is the device argument.
        /// </summary>
        internal static DaliCommandDescription GetCommand(this string data, byte channel, byte device)
        {
            var command = new List<byte>();
            var commandDescription = new DaliCommandDescription
            {
                Channel = channel,
                Device = device
            };

            foreach (var token in GetTokens(data))
            {
                switch (token.TokenType)
                {
                    case TokenType.Byte:
                        command.Add(token.ByteValue);
                        break;
                    case TokenType.Ch:
                        command.Add(channel);
                        break;
                    case TokenType.Dev:
                        command.Add(device);
                        break;
                    default:
                        throw new ArgumentException(ArgumentException);
                }
            }

            commandDescription.Command = CompleteWithZeros(command);
            
            return commandDescription;
        }

        /// <summary>
        /// Zip pairs bytes and tokens by position and stops at the shorter sequence, so extra reply
        /// bytes or extra tokens go unchecked. The reply passes when no pair fails.
        /// </summary>
        internal static bool Validate(this byte[] rawResponse, string response, DaliCommandDescription description)
        {
            return rawResponse.Zip(GetTokens(response), (i, j) => new { i, j })
                .FirstOrDefault(e => !Validate(e.i, e.j, description)) == null;
        }

        /// <summary>
        /// Returns false when no token comes back; otherwise both the kind and the byte value must
        /// match.
        /// </summary>
        internal static bool IsFirstToken(this string response, Token token)
        {
            var firstToken = GetTokens(response).FirstOrDefault();
            if (firstToken == null)
            {
                return false;
            }

            return firstToken.TokenType == token.TokenType && firstToken.ByteValue == token.ByteValue;
        }

        private static bool Validate(int rawResponse, Token token, DaliCommandDescription description)
        {
            switch (token.TokenType)
            {
                case TokenType.Byte:
                    return (byte)rawResponse == token.ByteValue;
                case TokenType.Ch:
                    return (byte) rawResponse == description.Channel;
                case TokenType.Dev:
                    return (byte)rawResponse == description.Device;
                default:
                    throw new ArgumentException(ArgumentException);
            }
        }

        /// <summary>
        /// ToList parses every token at once, so a bad token throws here and not during a later
        /// enumeration.
        /// </summary>
        private static IEnumerable<Token> GetTokens(string data)
        {
            return data.Split(',').Select(i => Parse(i.Trim())).ToList();
        }

        /// <summary>
        /// The first two characters are dropped before hex parsing, so '0x80' gives 128. 'ch' and
        /// 'dev' fail that parse and are matched without regard to case.
        /// </summary>
        private static Token Parse(string str)
        {
            byte byteValue;
            if (byte.TryParse(str.Substring(2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out byteValue))
            {
                return new Token(TokenType.Byte, byteValue);
            }

            switch (str.ToLower())
            {
                case "ch":
                    return new Token(TokenType.Ch);
                case "dev":
                    return new Token(TokenType.Dev);
            }

            throw new ArgumentException(ArgumentException);
        }

        private static byte[] CompleteWithZeros(List<byte> data)
        {
            // A shorter list is padded with zeros to ten bytes, so three bytes get seven zeros
            // added; a longer list is kept whole.
            return data.Count >= 10
                ? data.ToArray()
                : data.Concat(Enumerable.Range(0, 10 - data.Count).Select(i => (byte) 0)).ToArray();
        }
    }
}
