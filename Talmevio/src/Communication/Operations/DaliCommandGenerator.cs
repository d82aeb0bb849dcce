/*
 * Turns comma-separated command patterns into bytes and checks device replies against them. Each
 * entry is either a prefixed hex byte or one of the placeholders ch and dev. GetCommand fills the
 * placeholders from the given channel and device and pads the result to ten bytes. Validate and
 * IsFirstToken compare reply bytes with the same tokens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lanleLor.Talmevio.Communication.Operations
{
    internal static class DaliCommandGenerator
    {
        private const string ArgumentException = "Unexpected tokens in Data.";

        /// <summary>
        /// Example: "0x43, ch, dev" with channel 2 and device 5 gives 43 02 05 followed by seven
        /// zeros.
        /// </summary>
        internal static DaliCommandDescription GetCommand(this string data, byte channel, byte device)
        {
            var buffer = new List<byte>();
            var description = new DaliCommandDescription {Channel = channel, Device = device};

            foreach (var token in GetTokens(data))
            {
                switch (token.TokenType)
                {
                    case TokenType.Byte:
                        buffer.Add(token.ByteValue);
                        break;
                    case TokenType.Ch:
                        buffer.Add(channel);
                        break;
                    case TokenType.Dev:
                        buffer.Add(device);
                        break;
                    default:
                        throw new ArgumentException(ArgumentException);
                }
            }

            description.Command = CompleteWithZeros(buffer);

            return description;
        }

        /// <summary>
        /// Zip stops at the shorter side, so extra reply bytes or extra tokens go unchecked and an
        /// empty reply passes. All tokens are still parsed first, so a bad token throws.
        /// </summary>
        internal static bool Validate(this byte[] rawResponse, string response, DaliCommandDescription description)
        {
            return
                rawResponse.Zip(GetTokens(response), (i, j) => new {i, j})
                    .FirstOrDefault(e => !Validate(e.i, e.j, description)) == null;
        }
        internal static bool IsFirstToken(this string response, Token token)
        {
            var first = GetTokens(response).FirstOrDefault();
            if (first == null) return false;

            return first.TokenType == token.TokenType &&
                   first.ByteValue == token.ByteValue;
        }

        /// <summary>
        /// A ch or dev token matches only the channel or device held in description.
        /// </summary>
        private static bool Validate(int rawResponse, Token token, DaliCommandDescription description)
        {
            switch (token.TokenType)
            {
                case TokenType.Byte:
                    return (byte)rawResponse == token.ByteValue;
                case TokenType.Ch:
                    return (byte)rawResponse == description.Channel;
                case 
                    TokenType.Dev:
                    return (byte)rawResponse == description.Device;
                default:
                    throw new ArgumentException(ArgumentException);
            }
        }

        /// <summary>
        /// Splits on commas, trims each part, and parses the parts eagerly into a list.
        /// </summary>
        private static IEnumerable<Token> GetTokens(string data)
        {

            return data.Split(',').Select(i => Parse(i.Trim())).ToList();
        }

        private static Token Parse(string str)
        {
            byte value;

            // Drops the first two characters, such as a 0x prefix, and parses the rest as hex. ch
            // and dev fail this parse and fall through to the switch. A part shorter than two
            // characters makes Substring throw.
            if (byte.TryParse(str.Substring(2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out value))
                return new Token(TokenType.Byte, value);

            // Placeholders match regardless of case; anything else throws ArgumentException.
            switch (str.ToLower())
            {
                case "ch":
                    return new Token(TokenType.Ch);

                case "dev":
                    return new Token(TokenType.Dev);

                default:
                    throw new ArgumentException(ArgumentException);
            }
        }

        /// <summary>
        /// Pads with zero bytes up to ten. Longer lists are kept whole, not cut.
        /// </summary>
        private static byte[] CompleteWithZeros(List<byte> data)
        {
            const int size = 10;

            return data.Count < size
                ? data.Concat(Enumerable.Range(0, size - data.Count).Select(i => (byte)0)).ToArray()
                : data.ToArray();
        }

        internal enum TokenType
        {
            Byte,
            Ch,
            Dev
        };

        internal class Token
        {
            internal Token(TokenType tokenType, byte value = 0)
            {
                TokenType = tokenType;
                ByteValue = value;
            }

            public TokenType TokenType { get; private set; }
            public byte ByteValue { get; private set; }
        }
    }
}
