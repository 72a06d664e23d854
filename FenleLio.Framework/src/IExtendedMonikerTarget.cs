/*
 * Converts between an object and a name/value dictionary of extended moniker data, each direction
 * returning a success flag.
 */
using System;
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IExtendedMonikerTarget
    {
        bool GetExtendedMonikerInfo(IDictionary<string, string> nameValueColl, Object obj);

        bool BindToObject(IDictionary<string, string> nameValueColl, out Object obj);
    }
}
