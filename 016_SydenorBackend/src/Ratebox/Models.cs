namespace Sydenor.Backend.Ratebox { }
