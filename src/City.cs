/*
 * Pairs an integer value with a name string.
 */
using System.Windows;

namespace EBOX
{
    public class City
    {
        public int Value { get; set; }
        public string Name { get; set; }

    }
}
