public enum GameLanguage
{
    English = 0,
    Russian = 1,
}
