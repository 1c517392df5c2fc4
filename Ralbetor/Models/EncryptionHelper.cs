/*
 * An internal class declared with no members or behaviour.
 */
using System.Security.Cryptography;

namespace Ralbetor.Models
{
    internal class EncryptionHelper
    {
    }
}
