namespace LineWebApi.Interface
{
}
