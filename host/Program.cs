namespace IxvoVia.Host { static class Program { static void Main() { } } }
