// Stand-in for the video server vendor's native drawing library (VIDraw), which can't be had.
// A renderer is not rebuilt: no bitmap is made and nothing is drawn, Direct3D is never
// available (UserVIAPI then draws with GDI). usleep is the C library's, which a lookup in this
// library reaches through its dependencies.

extern "C" {
void *CreateHBITMAP(void *, int, int, void *, int) { return 0; }
int DrawGDI(void *, void *, void *, int, void *, int, void *, bool *) { return 0; }
void *InitDirectXGraphics() { return 0; }
void *GetD3DPresentParameters() { return 0; }
void DelD3DPresentParameters(void **presentParameters) { *presentParameters = 0; }
void *CreateD3DDevice(void **, void *, void *, unsigned, unsigned) { return 0; }
void ReleaseDirectXGraphics(void **offScreen, void **device, void **d3d9) { *offScreen = *device = *d3d9 = 0; }
int DrawDirectXGraphics(void *, bool *, void *, void **, void *, void *, int, void *, int, void *, bool *) { return 0; }
}
