/*
 * An attribute that takes one string and neither stores nor exposes it.
 */
using System;

namespace App.Signing
{
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {

        }
    }
}
