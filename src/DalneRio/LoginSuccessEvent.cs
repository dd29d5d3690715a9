/*
 * A concrete Unity event type whose listeners receive one string argument.
 */
using UnityEngine.Events;

namespace DalneRio
{
    public sealed class LoginSuccessEvent : UnityEvent<string> { }
}
