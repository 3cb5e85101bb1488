/*
 * NTLM negotiation flags, stored as bits of one unsigned 32-bit value and combinable with bitwise
 * OR. The uint base lets Neg56bit use the top bit.
 */
using System;

namespace Rentara.Infrastructure
{
    [Flags]
    public enum NBNTLMFlags : uint
    {

        Unicode = 0x00000001,
        RequestTarget = 0x00000004,
        NTLM = 0x00000200,

        DomainSupplied = 0x00001000,
        WorkstationSupplied = 0x00002000,

        AlwaysSign = 0x00008000,

        TargetIsDomain = 0x00010000,
        TargetIsServer = 0x00020000,
        TargetIsShare = 0x00040000,

        NTLMv2 = 0x00080000,

        TargetInfoSupplied = 0x00800000,
        Neg128bit = 0x20000000,
        Neg56bit = 0x80000000,
    }
}
