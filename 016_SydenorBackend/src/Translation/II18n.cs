namespace Sydenor.Backend.Translation { }
