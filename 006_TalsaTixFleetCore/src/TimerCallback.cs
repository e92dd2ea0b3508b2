/*
 * Callback taking one state object; code in this namespace resolves TimerCallback to this delegate
 * before any imported one.
 */
using System;

namespace TalsaTix.Fleet.Core
{
    public delegate void TimerCallback(Object state);
}
