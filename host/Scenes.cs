namespace Host
{
    public static class Scenes
    {
        public static void Register() { }
    }
}
