namespace LineDatabase.Helper
{
}
