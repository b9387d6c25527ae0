// Own namespaces that src imports and that hold nothing.
namespace LineNetWork.Request
{
}

namespace LineGame
{
}

namespace LineDatabase.Logic
{
}

namespace Assets.zScripts.Utils
{
}

namespace Assets.zScripts.RenderLinePro
{
}
