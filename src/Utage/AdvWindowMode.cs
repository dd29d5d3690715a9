using UnityEngine;

namespace Utage
{
}
