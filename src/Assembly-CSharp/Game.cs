namespace Game
{
}
