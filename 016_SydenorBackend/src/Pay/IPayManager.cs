namespace Sydenor.Backend.Pay { }
