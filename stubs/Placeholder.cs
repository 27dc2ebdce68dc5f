// Empty namespaces until their stand-ins land.
namespace UnityEngine.UI {} namespace UnityEngine.EventSystems {}
