/*
 * MenuItem subclass whose only addition is a random Guid per instance.
 */
using System;
using System.Windows.Controls;

namespace SoltaTix
{
    public class UDMenueItem : MenuItem
    {
        Guid UDMenueItemGuid = Guid.NewGuid();
        public UDMenueItem() : base()
        {
        }
    }
}
