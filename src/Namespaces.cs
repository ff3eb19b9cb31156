/*
 * Namespaces that files import but that hold none of the types this project uses; declared so
 * the imports resolve.
 */
namespace Valuable.PageData { }
namespace CustomInput { }
namespace Utils { }
namespace KoeTama.Cache { }
namespace GarviRen { }
namespace GameDataEditor { }
namespace UnityEngine.Purchasing.Security { }
