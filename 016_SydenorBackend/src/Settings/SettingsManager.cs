namespace Sydenor.Backend.Settings { }
