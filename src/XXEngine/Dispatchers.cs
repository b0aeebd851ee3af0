// 行为树节点文件引用的命名空间，目前没有内容。
namespace XXEngine.Dispatchers
{
}
