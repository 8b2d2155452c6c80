namespace SyraRia.OAE.Transactions
{
}
