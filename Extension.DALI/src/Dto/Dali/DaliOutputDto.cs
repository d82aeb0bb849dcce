/*
 * One output of the gateway with its ballasts, as sent to the mobile companion program.
 */
using System.Collections.Generic;

namespace Dto.Dali
{
    public class DaliOutputDto
    {
        public string OutputName { get; set; }

        public List<DaliBallastDto> DaliBallastDtos { get; set; } = new List<DaliBallastDto>();
    }
}
