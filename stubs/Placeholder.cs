// Empty namespaces until their stand-ins land.
namespace UnityEngine.UI {} namespace UnityEngine.EventSystems {} namespace UnityEngine.SocialPlatforms {} namespace NDream.AirConsole {} namespace GooglePlayGames {} namespace Kongregate {} namespace GameJolt.API {}
